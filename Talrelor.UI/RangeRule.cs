/*
 * Validates a bound value against an optional lower and upper limit, both given as text and read
 * in the type named by TargetType. Validate turns the limit strings into comparable values with
 * that type's converter. It then runs TypeRule so that text which does not convert is rejected
 * with its own message, converts the value itself, and hands all four to RangeValidator. When the
 * value falls outside the range, the message is built from the original limit strings and the
 * boundary types, so it shows the limits as they were written.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;

namespace Talrelor.UI
{
    /// <summary>
    /// Validation rule for <see cref="System.ValueType"/>.
    /// </summary>
    internal class RangeRule : ValidationRule
    {
        #region Private fields

        /// <summary>
        /// The type whose converter reads both limits and the value; while it is null, every
        /// converted value stays null.
        /// </summary>
        private Type targetType;
        /// <summary>
        /// Limit text for the lower side; a null here turns that side off during Validate.
        /// </summary>
        private string lowerBound;
        private string upperBound;
        private RangeBoundaryType lowerRangeBoundaryType;
        private RangeBoundaryType upperRangeBoundaryType;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets target type.
        /// </summary>
        /// <value>The target type.</value>
        public Type TargetType
        {
            get
            {
                return this.targetType;
            }

            set 
            { 
                this.targetType = value; 
            }
        }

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
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value throws instead of returning a failed result.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ValidationResult result = ValidationResult.ValidResult;

            IComparable convertedLowerBound = null;
            IComparable convertedUpperBound = null;

            // These writes change the stored boundary type, not a local copy, so after a run with
            // a null LowerBound the lower side stays Ignore even if LowerBound is set later
            // without also setting its type.
            if (lowerBound == null)
            {
                this.lowerRangeBoundaryType = RangeBoundaryType.Ignore;
            }

            if (upperBound == null)
            {
                this.upperRangeBoundaryType = RangeBoundaryType.Ignore;
            }

            TypeConverter converter;
            if (targetType != null)
            {
                converter = TypeDescriptor.GetConverter(targetType);

                if (converter != null)
                {
                    // A limit is converted only for a side that is still active. ConvertFromString
                    // with a null context reads the text with the current culture, not
                    // cultureInfo, and the cast to IComparable lets RangeChecker compare the limit
                    // with the value.
                    if (this.lowerRangeBoundaryType != RangeBoundaryType.Ignore)
                    {
                        convertedLowerBound = (IComparable)converter.ConvertFromString(null, this.lowerBound);
                    }

                    if (this.upperRangeBoundaryType != RangeBoundaryType.Ignore)
                    {
                        convertedUpperBound = (IComparable)converter.ConvertFromString(null, this.upperBound);
                    }
                }
            }

            // Without a TargetType there is no converter, and the value is not converted.
            TypeConverter valueTypeConverter = targetType != null ? TypeDescriptor.GetConverter(targetType) : null;

            object convertedValueType = null;
            if (valueTypeConverter != null)
            {
                // TypeRule runs before the conversion below, so text that does not convert returns
                // TypeRule's type-specific message instead of reaching ConvertFromString with it.
                TypeRule typeRule = new TypeRule();
                typeRule.ExpectedType = targetType;
                ValidationResult typeRuleResult = typeRule.Validate(value, cultureInfo);
                if (!typeRuleResult.IsValid)
                {
                    return typeRuleResult;
                }
                
                // The value goes through ToString first, so a value that is already of TargetType
                // is read back from its text.
                convertedValueType = valueTypeConverter.ConvertFromString(value.ToString());
            }

            // Limits and value are compared with IComparable.CompareTo. For example, with
            // TargetType int, LowerBound "1" Inclusive and UpperBound "10" Exclusive accept 1
            // through 9, and "10" fails because the upper compare gives 0 on an exclusive side.
            RangeValidator rangeValidator = new RangeValidator(convertedLowerBound, this.lowerRangeBoundaryType, convertedUpperBound, this.upperRangeBoundaryType);

            bool valid = rangeValidator.IsValid(convertedValueType);
            if (!valid)
            {
                string message;

                // The branch depends on which limit strings are null, not on the boundary types.
                // With only LowerBound "5" Inclusive and value "3", VAL_INVALID_VALUE_MIN is
                // filled with VAL_OR_EQUAL and "5"; a side that is not Inclusive passes null,
                // which String.Format writes as empty text.
                if (upperBound == null)
                {                    
                    if (lowerRangeBoundaryType == RangeBoundaryType.Inclusive)
                    {                        
                        message = String.Format(ValidatorStrings.VAL_INVALID_VALUE_MIN, ValidatorStrings.VAL_OR_EQUAL, lowerBound);
                    }
                    else
                    {
                        message = String.Format(ValidatorStrings.VAL_INVALID_VALUE_MIN, null, lowerBound);
                    }
                }
                else if (lowerBound == null)
                {
                    if (upperRangeBoundaryType == RangeBoundaryType.Inclusive)
                    {
                        message = String.Format(ValidatorStrings.VAL_INVALID_VALUE_MAX, ValidatorStrings.VAL_OR_EQUAL, upperBound);
                    }
                    else
                    {
                        message = String.Format(ValidatorStrings.VAL_INVALID_VALUE_MAX, null, upperBound);
                    }
                }
                else
                {
                    string upperEqual;
                    string lowerEqual;

                    if (lowerRangeBoundaryType == RangeBoundaryType.Inclusive)
                    {
                        lowerEqual = ValidatorStrings.VAL_OR_EQUAL;
                    }
                    else
                    {
                        lowerEqual = null;
                    }

                    if (upperRangeBoundaryType == RangeBoundaryType.Inclusive)
                    {
                        upperEqual = ValidatorStrings.VAL_OR_EQUAL;
                    }
                    else
                    {
                        upperEqual = null;
                    }

                    // The placeholders take the lower wording, lower limit, upper wording and
                    // upper limit in that order.
                    message = String.Format(ValidatorStrings.VAL_INVALID_VALUE_RANGE, lowerEqual, lowerBound, upperEqual, upperBound);
                }

                result = new ValidationResult(false, message);
            }

            return result;
        }

        #endregion
    }
}
