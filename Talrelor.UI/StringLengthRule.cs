using System;
using System.Windows.Controls;
using System.Globalization;
using System.ComponentModel;

namespace Talrelor.UI
{
    /// <summary>
    /// Validates the string based on length.
    /// </summary>
    internal class StringLengthRule : ValidationRule
    {
        #region Private fields

        private string lowerBound;
        private string upperBound;
        private RangeBoundaryType lowerRangeBoundaryType;
        private RangeBoundaryType upperRangeBoundaryType;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets lower bound.
        /// </summary>
        /// <value>The lower bound.</value>
        public string LowerBound
        {
            get
            {
                return this.lowerBound;
            }

            set
            {
                this.lowerBound = value;
            }
        }

        /// <summary>
        /// Gets or sets upper bound.
        /// </summary>
        /// <value>The upper bound.</value>
        public string UpperBound
        {
            get
            {
                return this.upperBound;
            }

            set
            {
                this.upperBound = value;
            }
        }

        /// <summary>
        /// Gets or sets lower range boundary type.
        /// </summary>
        /// <value>The lower range boundary type.</value>
        public RangeBoundaryType LowerRangeBoundaryType
        {
            get { return lowerRangeBoundaryType; }
            set { lowerRangeBoundaryType = value; }
        }

        /// <summary>
        /// Gets or sets upper range boundary type.
        /// </summary>
        /// <value>The upper range boundary type.</value>
        public RangeBoundaryType UpperRangeBoundaryType
        {
            get { return upperRangeBoundaryType; }
            set { upperRangeBoundaryType = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// When overridden in a derived class, performs validation checks on a value.
        /// </summary>
        /// <param name="value">The value from the binding target to check.</param>
        /// <param name="cultureInfo">The culture to use in this rule.</param>
        /// <returns>A <see cref="ValidationResult"/> object.</returns>
        /// <exception cref="ArgumentNullException">Value is null.</exception>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ValidationResult result = ValidationResult.ValidResult;

            // An unset bound stays 0. Its side is still enforced against 0 unless its boundary
            // type is Ignore.
            int minLength = 0;
            int maxLength = 0;
            
            TypeConverter typeConverter = TypeDescriptor.GetConverter(typeof(int));

            if (typeConverter != null)
            {
                if (this.LowerBound != null)
                {
                    // Bounds parse through the int converter, so non-numeric text throws out of
                    // Validate.
                    minLength = (int)typeConverter.ConvertFromString(this.LowerBound);
                }
                
                if (this.UpperBound != null)
                {
                    maxLength = (int)typeConverter.ConvertFromString(this.UpperBound);
                }
            }

            // The validator is built per call, so a maximum below the minimum with both sides
            // active throws ArgumentException here.
            StringLengthValidator validator = new StringLengthValidator(minLength, this.lowerRangeBoundaryType, maxLength, this.upperRangeBoundaryType);
            bool valid = validator.IsValid(value.ToString());
            if (!valid)
            {
                string message;

                // The message ignores boundary types and depends only on which bound strings are
                // set. Each bound is shown as written.
                if (upperBound == null)
                {
                    message = String.Format(ValidatorStrings.VAL_INVALID_MINLEN, lowerBound);
                }
                else if (lowerBound == null)
                {
                    message = String.Format(ValidatorStrings.VAL_INVALID_MAXLEN, upperBound);                    
                }
                else if (upperBound == lowerBound)
                {
                    message = String.Format(ValidatorStrings.VAL_INVALID_LENGTH, lowerBound);
                }
                else
                {
                    message = String.Format(ValidatorStrings.VAL_INVALID_LENGTH_RANGE, lowerBound, upperBound);
                }

                result = new ValidationResult(false, message);
            }

            return result;
        }

        #endregion
    }
}
