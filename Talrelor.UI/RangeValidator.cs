using System;

namespace Talrelor.UI
{
    /// <summary>
    /// Validates whether an object is inside a range. This class supports any type that implements IComparable.
    /// If the object for which is being validated is null and the lower boundary type
    /// or the upper boundary are set to anything else than RangeBoundaryType.Ignore, the object is deamed not valid.
    /// Additionally if the lower boundary is not null and upper boundary is not, the boundary types need to the RangeBoundaryType.Ignore,
    /// RangeBoundaryType.Inclusive otherwise deamed not valid.
    /// </summary>
    /// <typeparam name="T">The type of target object</typeparam>
    internal class RangeValidator<T>
        where T : IComparable
    {
        /// <summary>
        /// Range checker is the helper class that does all the range checking
        /// </summary>
        private RangeChecker<T> rangeChecker;

        private RangeBoundaryType lowerBoundType;
        private RangeBoundaryType upperBoundType;

        /// <summary>
        /// Initializes a new instance of the RangeValidator class.
        /// </summary>
        /// <param name="lowerBound">Object with lower boundary</param>
        /// <param name="lowerBoundType">The type of the lower boundary</param>
        /// <param name="upperBound">Object with the upper boundary</param>
        /// <param name="upperBoundType">The type of the upper boundary</param>
        public RangeValidator(T lowerBound, RangeBoundaryType lowerBoundType, T upperBound, RangeBoundaryType upperBoundType)
        {
            // The RangeChecker constructor runs its bound checks here. A null bound on an active
            // side, or an upper bound below the lower, throws ArgumentException when the validator
            // is built, not when a value is checked.
            this.rangeChecker = new RangeChecker<T>(lowerBound, lowerBoundType, upperBound, upperBoundType);
            this.lowerBoundType = lowerBoundType;
            this.upperBoundType = upperBoundType;
        }

        /// <summary>
        /// Returns true if the objectToValidate is valid
        /// </summary>
        /// <param name="objectToValidate">The object to validate</param>
        /// <returns>Return true if the object is inside the given range, false if not.</returns>
        protected internal bool IsValid(object objectToValidate)
        {
            bool isInvalid = false;

            // A null value is valid only when both boundary types are Ignore. Only a non-null value
            // reaches the range check.
            bool valueIsNull = objectToValidate == null;
            // The value is cast to T, and CompareTo then compares it against each bound as is. The
            // value must be of a type the bounds can compare against.
            isInvalid = valueIsNull
                ? (this.lowerBoundType != RangeBoundaryType.Ignore || this.upperBoundType != RangeBoundaryType.Ignore)
                : !this.rangeChecker.IsInRange((T)objectToValidate);

            if (isInvalid)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Validates ranges for ID comparable objects.
    /// </summary>
    internal class RangeValidator : RangeValidator<IComparable>
    {
        /// <summary>
        /// Initializes a new instance of the RangeValidator class.
        /// </summary>
        /// <param name="lowerBound">Object with lower boundary</param>
        /// <param name="lowerBoundType">The type of the lower boundary</param>
        /// <param name="upperBound">Object with the upper boundary</param>
        /// <param name="upperBoundType">The type of the upper boundary</param>
        public RangeValidator(IComparable lowerBound, RangeBoundaryType lowerBoundType, IComparable upperBound, RangeBoundaryType upperBoundType)
            : base(lowerBound, lowerBoundType, upperBound, upperBoundType)
        {
        }
    }
}
