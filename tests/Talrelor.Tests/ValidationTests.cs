/*
 * Checks how RangeValidator and StringLengthValidator treat each boundary type, which
 * ArgumentException message their constructors raise for a missing or crossed bound, and which
 * arguments fill the ValidatorStrings placeholders. Most checks compare exact values, so a changed
 * comparison or resource text fails a test.
 */
using System;
using Talrelor.UI;
using Xunit;

namespace Talrelor.Tests
{
	/// <summary>
	/// The range logic and messages of the RalviZo rules; none of these load a WPF type.
	/// </summary>
	public class ValidationTests
	{
		[Fact]
		public void RangeValidator_HonoursEachBoundaryTypeOnBothSides()
		{
			RangeValidator inclusive = new RangeValidator(1, RangeBoundaryType.Inclusive, 10, RangeBoundaryType.Inclusive);
			Assert.True(inclusive.IsValid(1));
			Assert.True(inclusive.IsValid(10));
			Assert.False(inclusive.IsValid(0));
			Assert.False(inclusive.IsValid(11));

			RangeValidator exclusive = new RangeValidator(1, RangeBoundaryType.Exclusive, 10, RangeBoundaryType.Exclusive);
			Assert.False(exclusive.IsValid(1));
			Assert.False(exclusive.IsValid(10));
			Assert.True(exclusive.IsValid(5));

			// An ignored side takes null as its bound; int.MaxValue and int.MinValue below show no
			// hidden limit on that side.
			RangeValidator lowerOnly = new RangeValidator(1, RangeBoundaryType.Inclusive, null, RangeBoundaryType.Ignore);
			Assert.True(lowerOnly.IsValid(int.MaxValue));
			Assert.False(lowerOnly.IsValid(0));
			RangeValidator upperOnly = new RangeValidator(null, RangeBoundaryType.Ignore, 10, RangeBoundaryType.Exclusive);
			Assert.True(upperOnly.IsValid(int.MinValue));
			Assert.False(upperOnly.IsValid(10));

			// A null value fails while either side is active; with both sides ignored it passes.
			Assert.False(inclusive.IsValid(null));
			Assert.False(upperOnly.IsValid(null));
			Assert.True(new RangeValidator(null, RangeBoundaryType.Ignore, null, RangeBoundaryType.Ignore).IsValid(null));
		}

		[Fact]
		public void StringLengthValidator_ChecksLengthAndRefusesNull()
		{
			// With both bounds 3 inclusive only a length of 3 passes; null is refused, not read as
			// length zero.
			StringLengthValidator exact = new StringLengthValidator(3, RangeBoundaryType.Inclusive, 3, RangeBoundaryType.Inclusive);
			Assert.True(exact.IsValid("abc"));
			Assert.False(exact.IsValid("ab"));
			Assert.False(exact.IsValid("abcd"));
			Assert.False(exact.IsValid(null));

			// The ignored lower bound of 0 leaves lengths 0 to 2 valid under the exclusive upper
			// bound of 3.
			StringLengthValidator atMostTwo = new StringLengthValidator(0, RangeBoundaryType.Ignore, 3, RangeBoundaryType.Exclusive);
			Assert.True(atMostTwo.IsValid(""));
			Assert.False(atMostTwo.IsValid("abc"));
		}

		[Fact]
		public void RangeChecker_RefusesMissingOrCrossedBounds()
		{
			// An active side with a null bound throws, each side with its own message, checked
			// against the resource text.
			ArgumentException e = Assert.Throws<ArgumentException>(() => new RangeValidator(1, RangeBoundaryType.Inclusive, null, RangeBoundaryType.Exclusive));
			Assert.Equal(ValidatorStrings.ExceptionUpperBoundNull, e.Message);
			e = Assert.Throws<ArgumentException>(() => new RangeValidator(null, RangeBoundaryType.Exclusive, 1, RangeBoundaryType.Ignore));
			Assert.Equal(ValidatorStrings.ExceptionLowerBoundNull, e.Message);
			// Both sides active with lower 5 above upper 3 is refused.
			e = Assert.Throws<ArgumentException>(() => new StringLengthValidator(5, RangeBoundaryType.Inclusive, 3, RangeBoundaryType.Inclusive));
			Assert.Equal(ValidatorStrings.ExceptionUpperBoundLowerThanLowerBound, e.Message);

			// A crossed pair is accepted while one side is ignored.
			Assert.True(new StringLengthValidator(5, RangeBoundaryType.Ignore, 3, RangeBoundaryType.Inclusive).IsValid("ab"));
		}

		[Fact]
		public void ValidatorStrings_FormatWithTheArgumentsTheirCallersPass()
		{
			// The length messages take the count as their only argument; the range message takes
			// minimum then maximum.
			Assert.Equal("The text must be at least 3 characters long.", string.Format(ValidatorStrings.VAL_INVALID_MINLEN, "3"));
			Assert.Equal("The text must be at most 8 characters long.", string.Format(ValidatorStrings.VAL_INVALID_MAXLEN, "8"));
			Assert.Equal("The text must be exactly 5 characters long.", string.Format(ValidatorStrings.VAL_INVALID_LENGTH, "5"));
			Assert.Equal("The text must be from 2 to 4 characters long.", string.Format(ValidatorStrings.VAL_INVALID_LENGTH_RANGE, "2", "4"));
			// Argument 0 is the optional VAL_OR_EQUAL insert and argument 1 the bound; null
			// formats as empty, giving the strict wording.
			Assert.Equal("The value must be greater than or equal to 1.", string.Format(ValidatorStrings.VAL_INVALID_VALUE_MIN, ValidatorStrings.VAL_OR_EQUAL, "1"));
			Assert.Equal("The value must be less than 9.", string.Format(ValidatorStrings.VAL_INVALID_VALUE_MAX, null, "9"));
			// The range message takes four arguments: lower insert, lower bound, upper insert,
			// upper bound.
			Assert.Equal("The value must be greater than 1 and less than or equal to 9.",
				string.Format(ValidatorStrings.VAL_INVALID_VALUE_RANGE, null, "1", ValidatorStrings.VAL_OR_EQUAL, "9"));
			// These texts are not formatted here, only checked to be present and non-empty.
			foreach (string text in new[] { ValidatorStrings.ExceptionDuplicateRule, ValidatorStrings.ExceptionNoParentBinding,
				ValidatorStrings.ExceptionNoTextBinding, ValidatorStrings.ExceptionNoTextDP, ValidatorStrings.VAL_INVALID_BOOL,
				ValidatorStrings.VAL_INVALID_DATETIME, ValidatorStrings.VAL_INVALID_DOUBLE, ValidatorStrings.VAL_INVALID_FLOAT,
				ValidatorStrings.VAL_INVALID_INT, ValidatorStrings.VAL_INVALID_LONG, ValidatorStrings.VAL_INVALID_REGEX,
				ValidatorStrings.VAL_INVALID_SHORT })
			{
				Assert.False(string.IsNullOrEmpty(text));
			}
		}
	}
}
