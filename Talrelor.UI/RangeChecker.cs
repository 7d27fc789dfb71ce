using System;

namespace Talrelor.UI
{
    /// <summary>
    /// Helper class for RangeValidator
    /// Most of the time RangeValidator is enough, however, if you have validation that does not match to 
    /// 'simple' Rule consider making a class that takes RangeChecker.
    /// </summary>
    /// <typeparam name="T">Type of the item to compair</typeparam>
    internal class RangeChecker<T> where T : IComparable
    {
        #region Constructor and private fields

        private T lowerBound;
        private RangeBoundaryType lowerBoundType;
        private T upperBound;
        private RangeBoundaryType upperBoundType;

        /// <summary>
        /// Initializes a new instance of the RangeChecker class.
        /// </summary>
        /// <param name="lowerBound">Object with lower boundary.</param>
        /// <param name="lowerBoundType">The range boundary type of the lower boundary.</param>
        /// <param name="upperBound">Object with upper boundary.</param>
        /// <param name="upperBoundType">The range boundary type of the upper boundary.</param>
        public RangeChecker(T lowerBound, RangeBoundaryType lowerBoundType, T upperBound, RangeBoundaryType upperBoundType)
        {
            // A bound may be null only when its side is Ignore. Both sides are checked before
            // CompareTo runs below, so an active bound is never null there.
            if (upperBound == null && upperBoundType != RangeBoundaryType.Ignore)
            {
                throw new ArgumentException(ValidatorStrings.ExceptionUpperBoundNull);
            }
            if (lowerBound == null && lowerBoundType != RangeBoundaryType.Ignore)
            {
                throw new ArgumentException(ValidatorStrings.ExceptionLowerBoundNull);
            }
            // Bound order is checked only when both sides are active. Equal bounds pass this
            // check, so 5..5 with both sides Inclusive admits only 5.
            if ((lowerBoundType != RangeBoundaryType.Ignore) && (upperBoundType != RangeBoundaryType.Ignore))
            {
                if (upperBound.CompareTo(lowerBound) < 0)
                {
                    throw new ArgumentException(ValidatorStrings.ExceptionUpperBoundLowerThanLowerBound);
                }
            }
            this.lowerBound = lowerBound;
            this.lowerBoundType = lowerBoundType;
            this.upperBound = upperBound;
            this.upperBoundType = upperBoundType;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Checks if the given object is in range of the given parameters
        /// </summary>
        /// <param name="target">The object to check</param>
        /// <returns>True if object is in range, false if not.</returns>
        public bool IsInRange(T target)
        {

            // Any boundary type ordered above Ignore enables this side.
            if (lowerBoundType > RangeBoundaryType.Ignore)
            {
                // The comparison runs from the bound's side, so a positive result means the target
                // is below it. Example: with bound 10, target 9 is rejected, and target 10 is
                // rejected only when the side is Exclusive.
                int lower = lowerBound.CompareTo(target);
                if (lower > 0)
                {
                    return false;
                }

                if (lowerBoundType == RangeBoundaryType.Exclusive && (lower == 0))
                {
                    return false;
                }
            }

            if (upperBoundType > RangeBoundaryType.Ignore)
            {
                // A negative result means the target is above the upper bound.
                int upper = upperBound.CompareTo(target);
                if (upper < 0)
                {
                    return false;
                }

                if (upperBoundType == RangeBoundaryType.Exclusive && (upper == 0))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
