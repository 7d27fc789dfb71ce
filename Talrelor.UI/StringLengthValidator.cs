using System;

namespace Talrelor.UI
{
    /// <summary>
    /// Validates if the length of given string is inside given range.
    /// If the string to be validated length does not fit into the lower boundary 
    /// or upper boundary, the string is deemer as not valid.
    /// </summary>
    internal class StringLengthValidator
    {
        /// <summary>
        /// Range checker is used to do all the range checking
        /// </summary>
        private RangeChecker<int> rangeChecker;

        /// <summary>
        /// Initializes a new instance of the StringLengthValidator class.
        /// </summary>
        /// <param name="lowerBound">Lower boundary</param>
        /// <param name="lowerBoundType">Type of the lower boundary</param>
        /// <param name="upperBound">Upper boundary</param>
        /// <param name="upperBoundType">Type of the upper boundary</param>
        public StringLengthValidator(int lowerBound, RangeBoundaryType lowerBoundType, int upperBound, RangeBoundaryType upperBoundType)
        {
            // Length bounds are ints and so never null. The checker still throws ArgumentException
            // when both sides are active and the upper bound is below the lower, for example 5..3.
            this.rangeChecker = new RangeChecker<int>(lowerBound, lowerBoundType, upperBound, upperBoundType);
        }

        /// <summary>
        /// Returns true if the stringToValidate is valid.
        /// </summary>
        /// <param name="stringToValidate">The string to validate</param>
        /// <returns>True if validate string length is in valid range, false otherwise</returns>        
        protected internal bool IsValid(string stringToValidate)
        {
            bool isInvalid = false;
            // A null string is invalid here, whatever the boundary types.
            if (stringToValidate != null)
            {
                // Length counts UTF-16 code units, so a character outside the Basic Multilingual
                // Plane counts as two.
                if (!this.rangeChecker.IsInRange(stringToValidate.Length))
                {
                    isInvalid = true;
                }
            }
            else
            {
                isInvalid = true;
            }

            if (isInvalid)
            {
                return false;
            }

            return true;
        }
    }
}
