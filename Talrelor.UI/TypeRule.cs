using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Globalization;

namespace Talrelor.UI
{
    /// <summary>
    /// Validation rule for <see cref="System.ValueType"/>.
    /// </summary>
    internal class TypeRule : ValidationRule
    {
        private Type expectedType;

        /// <summary>
        /// Gets or sets expected type of <see cref="System.ValueType"/>.
        /// </summary>
        /// <value>The type of expected <see cref="System.ValueType"/>.</value>
        public Type ExpectedType
        {
            get
            {
                return expectedType;
            }

            set
            {
                expectedType = value;
            }
        }

        /// <summary>
        /// When overridden in a derived class, performs validation checks on a value.
        /// </summary>
        /// <param name="value">The value from the binding target to check.</param>
        /// <param name="cultureInfo">The culture to use in this rule.</param>
        /// <returns>A <see cref="ValidationResult"/> object.</returns>
        /// <exception cref="ArgumentNullException">value is null.</exception>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value throws rather than returning an invalid result.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ValidationResult result = ValidationResult.ValidResult;

            // Only the text form is tested, so any object whose ToString parses as ExpectedType
            // passes.
            string stringToValidate = value.ToString();

            bool invalid = false;

            // Any exception from converter lookup or conversion marks the value invalid. A
            // converter that returns null also counts as invalid.
            try
            {
                TypeConverter typeConverter = TypeDescriptor.GetConverter(ExpectedType);
                object target = typeConverter.ConvertFromString(stringToValidate);
                if (target == null)
                {
                    invalid = true;
                }        
            }
            catch (Exception)
            {
                invalid = true;
            }

            if (invalid)
            {
                // The message is picked by the TypeCode of ExpectedType. Decimal shares the number
                // text, and the unsigned types share the whole-number texts.
                switch (Type.GetTypeCode(expectedType))
                {
                    case TypeCode.DateTime:
                        result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_DATETIME);
                        break;
                    case TypeCode.Decimal:
                    case TypeCode.Double:
                        result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_DOUBLE);
                        break;
                    case TypeCode.Int16:
                        result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_SHORT);
                        break;
                    case TypeCode.Int32:
                        result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_INT);
                        break;
                    case TypeCode.Int64:
                        result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_LONG);
                        break;
                    case TypeCode.Single:
                        result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_FLOAT);
                        break;
                    case TypeCode.String:
                        break;
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                        result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_INT);
                        break;
                    case TypeCode.UInt64:
                        result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_LONG);
                        break;
                    case TypeCode.Boolean:
                        result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_BOOL);
                        break;
                }
            }

            return result;
        }
    }
}
