using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using System.Xml;

namespace Talrelor.UI
{
	/// <summary>
	/// This enumeration specifies how the range validation logic behaves
	/// with respect to values that are equal to the range endpoints.
	/// </summary>
	public enum RangeBoundaryType
	{
		/// <summary>
		/// Do not validate bound. 
		/// </summary>
		Ignore,
		/// <summary>
		/// Values which are equal to the bound are valid.
		/// </summary>
		Inclusive,
		/// <summary>
		/// Values which are equal to the bound are invalid.
		/// </summary>
		Exclusive
	}

	/// <summary>
	/// This attached property class allows users to specify XML attributes
	/// and their values in XAML to easily apply validation rules to a user
	/// interface control.
	/// </summary>
	public class RalviZo
	{
		#region Attach properties

		/// <summary>
		/// This attached property allows users to specify an expected .NET type.
		/// </summary>
		public static readonly DependencyProperty ExpectedTypeProperty =
			DependencyProperty.RegisterAttached("ExpectedType", typeof(string), typeof(RalviZo),
			new PropertyMetadata(OnExpectedTypeChanged));


		/// <summary>
		/// This attached property allows users to specify a lower bound to a string value.
		/// </summary>
		public static readonly DependencyProperty MinLengthProperty =
			DependencyProperty.RegisterAttached("MinLength", typeof(string), typeof(RalviZo),
			new PropertyMetadata(OnMinLengthChanged));

		/// <summary>
		/// This attached property allows users to specify a upper bound to a string value.
		/// </summary>
		public static readonly DependencyProperty MaxLengthProperty =
			DependencyProperty.RegisterAttached("MaxLength", typeof(string), typeof(RalviZo),
			new PropertyMetadata(OnMaxLengthChanged));

		/// <summary>
		/// This attached property allows users to specify a lower AND a upper bound to a string value.
		/// </summary>
		public static readonly DependencyProperty LengthProperty =
			DependencyProperty.RegisterAttached("Length", typeof(string), typeof(RalviZo),
			new PropertyMetadata(OnLengthChanged));

		/// <summary>
		/// This attached property allows users to specify an inclusive lower bound.
		/// </summary>
		public static readonly DependencyProperty MinInclusiveProperty =
			DependencyProperty.RegisterAttached("MinInclusive", typeof(string), typeof(RalviZo),
			new PropertyMetadata(String.Empty, null, CoerceMinInclusive));

		/// <summary>
		/// This attached property allows users to specify an inclusive upper bound.
		/// </summary>
		public static readonly DependencyProperty MaxInclusiveProperty =
			DependencyProperty.RegisterAttached("MaxInclusive", typeof(string), typeof(RalviZo),
			new PropertyMetadata(String.Empty, null, CoerceMaxInclusive));

		/// <summary>
		/// This attached property allows users to specify an exclusive lower bound.
		/// </summary>
		public static readonly DependencyProperty MinExclusiveProperty =
			DependencyProperty.RegisterAttached("MinExclusive", typeof(string), typeof(RalviZo),
			new PropertyMetadata(String.Empty, null, CoerceMinExclusive));

		/// <summary>
		/// This attached property allows users to specify an exclusive upper bound.
		/// </summary>
		public static readonly DependencyProperty MaxExclusiveProperty =
			DependencyProperty.RegisterAttached("MaxExclusive", typeof(string), typeof(RalviZo),
			new PropertyMetadata(String.Empty, null, CoerceMaxExclusive));

		/// <summary>
		/// This attached property allows users to specify a pattern to use
		/// for regular expression validation purposes.
		/// </summary>
		public static readonly DependencyProperty PatternProperty =
			DependencyProperty.RegisterAttached("Pattern", typeof(string), typeof(RalviZo),
			new PropertyMetadata(OnPatternChanged));

		/// <summary>
		/// This attached property allows users to specify one or more validation rules using an
		/// XML vocabulary set reminiscent of XML schemas.
		/// </summary>
		public static readonly DependencyProperty XmlPresentationProperty =
			DependencyProperty.RegisterAttached("XmlPresentation", typeof(XmlNode), typeof(RalviZo),
			new PropertyMetadata(OnXmlPresChanged));

		#endregion // Attach properties

		#region Get & Set methods

		/// <summary>
		/// This method gets the full type name of a .NET type identified by the attached 
		/// ExpectedType property.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>Full type name of a .NET type.</returns>
		public static string GetExpectedType(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (String)target.GetValue(ExpectedTypeProperty);
		}

		/// <summary>
		/// This method sets the full type name of a .NET type identified by the attached
		/// ExpectedType property.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">Full type name of a .NET type.</param>
		public static void SetExpectedType(DependencyObject target, String value)
		{
			// Setters ignore a null target silently, while getters throw on it.
			if (target != null)
			{
				target.SetValue(ExpectedTypeProperty, value);
			}
		}

		/// <summary>
		/// This method gets the lower bound for a string value.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>String representation of the lower bound.</returns>
		public static string GetMinLength(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (String)target.GetValue(MinLengthProperty);
		}

		/// <summary>
		/// This method sets the lower bound for a string value.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">String representation of the lower bound.</param>
		public static void SetMinLength(DependencyObject target, String value)
		{
			if (target != null)
			{
				target.SetValue(MinLengthProperty, value);
			}
		}

		/// <summary>
		/// This method gets the upper bound for a string value.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>String representation of the upper bound.</returns>
		public static string GetMaxLength(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (String)target.GetValue(MaxLengthProperty);
		}

		/// <summary>
		/// This method sets the upper bound for a string value.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">String representation of the upper bound.</param>
		public static void SetMaxLength(DependencyObject target, String value)
		{
			if (target != null)
			{
				target.SetValue(MaxLengthProperty, value);
			}
		}

		/// <summary>
		/// This method gets the length (lower and upper bound) for a string value.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>String representation of the length.</returns>
		public static string GetLength(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (String)target.GetValue(LengthProperty);
		}

		/// <summary>
		/// This method sets the length for a string value.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">String representation of the length.</param>
		public static void SetLength(DependencyObject target, String value)
		{
			if (target != null)
			{
				target.SetValue(LengthProperty, value);
			}
		}

		/// <summary>
		/// This method gets the inclusive lower bound.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>String representation of the inclusive lower bound.</returns>
		public static string GetMinInclusive(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (String)target.GetValue(MinInclusiveProperty);
		}

		/// <summary>
		/// This method sets the inclusive lower bound.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">String representation of the inclusive lower bound.</param>
		public static void SetMinInclusive(DependencyObject target, String value)
		{
			if (target != null)
			{
				target.SetValue(MinInclusiveProperty, value);
			}
		}

		/// <summary>
		/// This method gets the inclusive upper bound.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>String representation of the inclusive upper bound.</returns>
		public static string GetMaxInclusive(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (String)target.GetValue(MaxInclusiveProperty);
		}

		/// <summary>
		/// This method sets the inclusive upper bound.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">String representation of the inclusive upper bound.</param>
		public static void SetMaxInclusive(DependencyObject target, String value)
		{
			if (target != null)
			{
				target.SetValue(MaxInclusiveProperty, value);
			}
		}

		/// <summary>
		/// This method gets the exclusive lower bound.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>String representation of the exclusive lower bound.</returns>
		public static string GetMinExclusive(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (String)target.GetValue(MinExclusiveProperty);
		}

		/// <summary>
		/// This method sets the exclusive lower bound.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">String representation of the exclusive lower bound.</param>
		public static void SetMinExclusive(DependencyObject target, String value)
		{
			if (target != null)
			{
				target.SetValue(MinExclusiveProperty, value);
			}
		}

		/// <summary>
		/// This method gets the exclusive upper bound.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>String representation of the exclusive upper bound.</returns>
		public static string GetMaxExclusive(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (String)target.GetValue(MaxExclusiveProperty);
		}

		/// <summary>
		/// This method sets the exclusive upper bound.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">String representation of the exclusive upper bound.</param>
		public static void SetMaxExclusive(DependencyObject target, String value)
		{
			if (target != null)
			{
				target.SetValue(MaxExclusiveProperty, value);
			}
		}

		/// <summary>
		/// This method gets the pattern this property will be used for
		/// regular expression pattern validation purposes.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>Pattern text in string form.</returns>
		public static string GetPattern(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (String)target.GetValue(PatternProperty);
		}

		/// <summary>
		/// Sets the pattern this property will be used for
		/// regular expression pattern validation purposes.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">Pattern text in string form</param>
		public static void SetPattern(DependencyObject target, String value)
		{
			if (target != null)
			{
				target.SetValue(PatternProperty, value);
			}
		}

		/// <summary>
		/// This method gets the XML presentation. Specifies one or more
		/// validation rules using an XML vocabulary set reminiscent of 
		/// XML schemas.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <returns>XML presentation.</returns>
		public static System.Xml.XPath.IXPathNavigable GetXmlPresentation(DependencyObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			return (System.Xml.XPath.IXPathNavigable)target.GetValue(XmlPresentationProperty);
		}

		/// <summary>
		/// This method sets the XML presentation. Specifies one or more
		/// validation rules using an XML vocabulary set reminiscent of 
		/// XML schemas.
		/// </summary>
		/// <param name="target">Target Dependency Object.</param>
		/// <param name="value">XML presentation.</param>
		public static void SetXmlPresentation(DependencyObject target, System.Xml.XPath.IXPathNavigable value)
		{
			if (target != null)
			{
				target.SetValue(XmlPresentationProperty, value);
			}
		}

		#endregion // Get & Set methods

		#region event handlers

		/// <summary>
		/// This method is invoked when the XmlPresentationProperty
		/// attached property is changed.
		/// </summary>
		private static void OnXmlPresChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// A null value only stops processing. Rules installed from an earlier fragment stay
			// attached.
			if (e.NewValue == null)
				return;

			// The cast requires the target to be a FrameworkElement. Any other DependencyObject
			// throws InvalidCastException here.
			FrameworkElement targetControl = (FrameworkElement)d;
			XmlNode xmlNode = (XmlNode)e.NewValue;

            // Attached properties set in XAML can change before the control has finished
            // initializing, and its Text binding may not exist yet. So the work is deferred to the
            // Initialized event. The handler removes itself first, so it runs only once, and then
            // replays this call with the same arguments.
            if (!targetControl.IsInitialized)
            {
                // FE is not initialized, we need to wait..
                EventHandler callback = null;
                callback = delegate
                    {
                        targetControl.Initialized -= callback;
                        OnXmlPresChanged(d, e);
                    };

                targetControl.Initialized += callback;
                return;
            }

			// The "type" attribute is applied in a separate first pass, so the expected type is
			// known before any bound is coerced, whatever the attribute order in the fragment. The
			// bound coercions read that type and install no range rule without it.
			foreach (XmlAttribute att in xmlNode.Attributes)
			{
				if (att.Name == "type")
				{
					targetControl.SetValue(ExpectedTypeProperty, att.Value);
				}
			}

			// Attribute names are matched case-sensitively. "Length" is capitalised, unlike the
			// other names. Attributes that are not recognised are ignored.
			foreach (XmlAttribute att in xmlNode.Attributes)
			{
				if (att.Name == "minLength")
				{
					targetControl.SetValue(MinLengthProperty, att.Value);
				}
				else if (att.Name == "maxLength")
				{
					targetControl.SetValue(MaxLengthProperty, att.Value);
				}
				else if (att.Name == "Length")
				{
					targetControl.SetValue(LengthProperty, att.Value);
				}
				else if (att.Name == "minInclusive")
				{
					targetControl.SetValue(MinInclusiveProperty, att.Value);
				}
				else if (att.Name == "maxInclusive")
				{
					targetControl.SetValue(MaxInclusiveProperty, att.Value);
				}
				else if (att.Name == "minExclusive")
				{
					targetControl.SetValue(MinExclusiveProperty, att.Value);
				}
				else if (att.Name == "maxExclusive")
				{
					targetControl.SetValue(MaxExclusiveProperty, att.Value);
				}
			}
		}

		/// <summary>
		/// This method gets invoked when the ExpectedTypeProperty attached
		/// property is changed. Applies a range validation rule if necessary.
		/// For example, given a property specification of the type "int", a
		/// range validation rule, if not already installed, will be added to 
		/// the set of validation rules in the validation process.
		/// </summary>
		private static void OnExpectedTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue == null)
				return;

			FrameworkElement targetControl = (FrameworkElement)d;

            if (!targetControl.IsInitialized)
            {
                // FE is not initialized, we need to wait..
                EventHandler callback = null;
                callback = delegate
                {
                    targetControl.Initialized -= callback;
                    OnExpectedTypeChanged(d, e);
                };

                targetControl.Initialized += callback;
                return;
            }

            // GetRuleForTarget always returns a rule, creating and attaching one if none exists,
            // so tr is never null here.
            TypeRule tr = GetRuleForTarget(targetControl, typeof(TypeRule)) as TypeRule;
            switch ((String)e.NewValue)
            {
                case "int":
                    tr.ExpectedType = typeof(System.Int32);
                    break;
                case "double":
                    tr.ExpectedType = typeof(System.Double);
                    break;
                case "float":
                    tr.ExpectedType = typeof(float);
                    break;
                case "string":
                    tr.ExpectedType = typeof(string);
                    break;
                case "dateTime":
                    tr.ExpectedType = typeof(System.DateTime);
                    break;
                // Unrecognised type names leave ExpectedType as it was. On a new rule it stays
                // null, which later stops the bound coercions from adding a range rule.
                default:
                    break;
            }

			// Bounds may have been coerced before a type existed, which installed no range rule.
			// Re-coercing all four now turns the stored bound strings into a RangeRule with the
			// new type. Removing these calls would drop bounds that were set ahead of the type.
			d.CoerceValue(MinInclusiveProperty);
			d.CoerceValue(MaxInclusiveProperty);
			d.CoerceValue(MinExclusiveProperty);
			d.CoerceValue(MaxExclusiveProperty);
		}

		/// <summary>
		/// This method gets invoked when the PatternProperty attached property is changed.
		/// Applies a regular expression validation rule if necessary. 
		/// </summary>
		private static void OnPatternChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue == null)
				return;

			FrameworkElement targetControl = (FrameworkElement)d;

            if (!targetControl.IsInitialized)
            {
                // FE is not initialized, we need to wait..
                EventHandler callback = null;
                callback = delegate
                {
                    targetControl.Initialized -= callback;
                    OnPatternChanged(d, e);
                };

                targetControl.Initialized += callback;
                return;
            }

			// add a regular expression rule, if necessary
			RegexRule rr = GetRuleForTarget(targetControl, typeof(RegexRule)) as RegexRule;

			// An empty pattern disables the rule's check, so every value passes. Null patterns
			// are already returned from above.
			rr.RegexText = (String)e.NewValue;
		}

		/// <summary>
		/// This method gets invoked when the MinLengthProperty attached property is changed. Applies a 
		/// range validation rule if necessary. 
		/// </summary>
		private static void OnMinLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue == null)
				return;

			String len = e.NewValue.ToString();
			// An empty length string is ignored and leaves any existing bound in place.
			if (!String.IsNullOrEmpty(len))
			{
				FrameworkElement targetControl = (FrameworkElement)d;

                if (!targetControl.IsInitialized)
                {
                    // FE is not initialized, we need to wait..
                    EventHandler callback = null;
                    callback = delegate
                    {
                        targetControl.Initialized -= callback;
                        OnMinLengthChanged(d, e);
                    };

                    targetControl.Initialized += callback;
                    return;
                }

				StringLengthRule lr = GetRuleForTarget(targetControl, typeof(StringLengthRule)) as StringLengthRule;
				lr.LowerBound = len;
				// A minimum length is inclusive. For example, minLength "3" accepts "abc" and
				// rejects "ab".
				lr.LowerRangeBoundaryType = RangeBoundaryType.Inclusive;
			}
		}

		/// <summary>
		/// This method gets invoked when the MaxLengthProperty attached property is changed. 
		/// Applies a range validation rule if necessary.
		/// </summary>
		private static void OnMaxLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue == null)
				return;

			String len = e.NewValue.ToString();
			// An empty length string is ignored and leaves any existing bound in place.
			if (!String.IsNullOrEmpty(len))
			{
				FrameworkElement targetControl = (FrameworkElement)d;

                if (!targetControl.IsInitialized)
                {
                    // FE is not initialized, we need to wait..
                    EventHandler callback = null;
                    callback = delegate
                    {
                        targetControl.Initialized -= callback;
                        OnMaxLengthChanged(d, e);
                    };

                    targetControl.Initialized += callback;
                    return;
                }

				StringLengthRule lr = GetRuleForTarget(targetControl, typeof(StringLengthRule)) as StringLengthRule;
				lr.UpperBound = len;
				// A maximum length is inclusive. For example, maxLength "3" accepts "abc" and
				// rejects "abcd".
				lr.UpperRangeBoundaryType = RangeBoundaryType.Inclusive;
			}
		}

		/// <summary>
		/// This method gets invoked when the LengthProperty attached property is changed. 
		/// Applies a range validation rule if necessary.
		/// </summary>
		private static void OnLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue == null)
				return;

			String len = e.NewValue.ToString();
			// An empty length string is ignored and leaves any existing bound in place.
			if (!String.IsNullOrEmpty(len))
			{
				FrameworkElement targetControl = (FrameworkElement)d;

                if (!targetControl.IsInitialized)
                {
                    // FE is not initialized, we need to wait..
                    EventHandler callback = null;
                    callback = delegate
                    {
                        targetControl.Initialized -= callback;
                        OnLengthChanged(d, e);
                    };

                    targetControl.Initialized += callback;
                    return;
                }

				StringLengthRule lr = GetRuleForTarget(targetControl, typeof(StringLengthRule)) as StringLengthRule;
				// Setting both bounds to the same value with Inclusive boundaries demands an exact
				// length. For example, Length "5" accepts only 5-character input.
				lr.LowerBound = len;
				lr.LowerRangeBoundaryType = RangeBoundaryType.Inclusive;

				lr.UpperBound = len;
				lr.UpperRangeBoundaryType = RangeBoundaryType.Inclusive;
			}
		}

		/// <summary>
		/// Callback method to coerce the value of the MinInclusiveProperty attached property.
		/// </summary>
		/// <param name="d">Reference to a Dependency Object.</param>
		/// <param name="value">Value of the value the property will be coerced to.</param>
		/// <returns>Object value of the coerced value.</returns>
		private static Object CoerceMinInclusive(DependencyObject d, Object value)
		{
			String val = value.ToString();

			FrameworkElement targetControl = (FrameworkElement)d;

            // Before initialization no rule is touched and null is returned as the coerced value.
            // OnExpectedTypeChanged re-coerces once the control is initialized, which installs the
            // rule.
            if (!targetControl.IsInitialized)
            {
                // FE is not initialized, we need to wait..
                return null;
            }

			Type targetType = null;

			// This call creates and attaches a TypeRule when none exists, so merely setting a
			// bound also adds a type rule. tr is therefore never null, but its ExpectedType is
			// null until a type name is set.
			TypeRule tr = GetRuleForTarget(targetControl, typeof(TypeRule)) as TypeRule;

			if (tr != null)
			{
				targetType = tr.ExpectedType;
			}

			// A range rule is added only when both a non-empty bound and an expected type are
			// present. An empty bound leaves any existing range rule untouched.
			if (!String.IsNullOrEmpty(val) && targetType != null)
			{
				RangeRule rr = GetRuleForTarget(d as FrameworkElement, typeof(RangeRule)) as RangeRule;

				rr.TargetType = targetType;
				// The bound is stored as a string and converted to the target type on every
				// validation. A bound that does not convert makes the converter throw out of every
				// validation, not here.
				rr.LowerBound = val;
				rr.LowerRangeBoundaryType = RangeBoundaryType.Inclusive;
			}

			return value;
		}

		/// <summary>
		/// Callback method to coerce the value of the MaxInclusiveProperty attached property.
		/// </summary>
		/// <param name="d">Reference to a Dependency Object.</param>
		/// <param name="value">Value of the value the property will be coerced to.</param>
		/// <returns>Object value of the coerced value.</returns>
		private static Object CoerceMaxInclusive(DependencyObject d, Object value)
		{
			String val = value.ToString();

			FrameworkElement targetControl = (FrameworkElement)d;

            // Same deferral as CoerceMinInclusive: nothing is installed before initialization, and
            // null is returned.
            if (!targetControl.IsInitialized)
            {
                // FE is not initialized, we need to wait..
                return null;
            }

			Type targetType = null;

			TypeRule tr = GetRuleForTarget(d as FrameworkElement, typeof(TypeRule)) as TypeRule;

			if (tr != null)
			{
				targetType = tr.ExpectedType;
			}

			if (!String.IsNullOrEmpty(val) && targetType != null)
			{
				RangeRule rr = GetRuleForTarget(d as FrameworkElement, typeof(RangeRule)) as RangeRule;

				rr.TargetType = targetType;
				rr.UpperBound = val;
				rr.UpperRangeBoundaryType = RangeBoundaryType.Inclusive;
			}

			return value;
		}

		/// <summary>
		/// Callback method to coerce the value of the MinExclusiveProperty attached property.
		/// </summary>
		/// <param name="d">Reference to a Dependency Object.</param>
		/// <param name="value">Value of the value the property will be coerced to.</param>
		/// <returns>Object value of the coerced value.</returns>
		private static Object CoerceMinExclusive(DependencyObject d, Object value)
		{
			String val = value.ToString();

			FrameworkElement targetControl = (FrameworkElement)d;

            // Same deferral as CoerceMinInclusive: nothing is installed before initialization, and
            // null is returned.
            if (!targetControl.IsInitialized)
            {
                // FE is not initialized, we need to wait..
                return null;
            }

			Type targetType = null;

			TypeRule tr = GetRuleForTarget(d as FrameworkElement, typeof(TypeRule)) as TypeRule;

			if (tr != null)
			{
				targetType = tr.ExpectedType;
			}

			if (!String.IsNullOrEmpty(val) && targetType != null)
			{
				RangeRule rr = GetRuleForTarget(d as FrameworkElement, typeof(RangeRule)) as RangeRule;

				rr.TargetType = targetType;
				rr.LowerBound = val;
				// Exclusive lower bound. For example, with type "int" and minExclusive "0", the
				// value 0 fails and 1 passes.
				rr.LowerRangeBoundaryType = RangeBoundaryType.Exclusive;
			}

			return value;
		}

		/// <summary>
		/// Callback method to coerce the value of the MaxExclusiveProperty attached property.
		/// </summary>
		/// <param name="d">Reference to a Dependency Object.</param>
		/// <param name="value">Value of the value the property will be coerced to.</param>
		/// <returns>Object value of the coerced value.</returns>
		private static Object CoerceMaxExclusive(DependencyObject d, Object value)
		{
			String val = value.ToString();

			FrameworkElement targetControl = (FrameworkElement)d;

            // Same deferral as CoerceMinInclusive: nothing is installed before initialization, and
            // null is returned.
            if (!targetControl.IsInitialized)
            {
                // FE is not initialized, we need to wait..
                return null;
            }

			Type targetType = null;

			TypeRule tr = GetRuleForTarget(d as FrameworkElement, typeof(TypeRule)) as TypeRule;

			if (tr != null)
			{
				targetType = tr.ExpectedType;
			}

			if (!String.IsNullOrEmpty(val) && targetType != null)
			{
				RangeRule rr = GetRuleForTarget(d as FrameworkElement, typeof(RangeRule)) as RangeRule;

				rr.TargetType = targetType;
				rr.UpperBound = val;
				// Exclusive upper bound. For example, with type "int" and maxExclusive "10", the
				// value 9 passes and 10 fails.
				rr.UpperRangeBoundaryType = RangeBoundaryType.Exclusive;
			}

			return value;
		}

		#endregion // event handlers

		#region validation helper methods

		/// <summary>
		/// Retrieves or creates a validation rule for a specified target control.
		/// </summary>
		/// <param name="targetControl">Reference to application user interface.</param>
		/// <param name="typeOfRuleToCreate">Type of the validation rule to create.</param>
		/// <returns>ValidationRule object.</returns>
		private static ValidationRule GetRuleForTarget(FrameworkElement targetControl,
			Type typeOfRuleToCreate)
		{
			// Rules are added to the Binding behind the Text property's expression, not to the
			// expression itself.
			Binding b = GetBindingForTarget(targetControl);

			ValidationRule ruleFound = null;

			// At most one rule of each exact type may be attached. Subclasses do not match,
			// because the comparison is on the exact type. A second instance of the same type
			// makes this throw instead of picking one.
			foreach (ValidationRule vr in b.ValidationRules)
			{
				if (vr.GetType() == typeOfRuleToCreate)
				{
					if (ruleFound == null)  // we found the first one - good
					{
						ruleFound = vr;
					}
					else  // we found a second one - problem
					{
						throw new ArgumentException(ValidatorStrings.ExceptionDuplicateRule + vr.ToString());
					}
				}
			}

			// if ruleFound is still null, make a new one
			if (ruleFound == null)
			{
				// The rule type needs a public parameterless constructor. The new rule is appended
				// after any rules already on the binding, so it runs after them.
				ruleFound = Activator.CreateInstance(typeOfRuleToCreate) as ValidationRule;
				b.ValidationRules.Add(ruleFound);
			}

			return ruleFound;
		}

		/// <summary>
		/// Retrieves the binding for the target application UI object.
		/// </summary>
		/// <param name="targetControl">Reference to application user interface.</param>
		/// <returns>Binding object.</returns>
		private static Binding GetBindingForTarget(FrameworkElement targetControl)
		{
			Binding b = null;

			// use reflection to find "Text" of the control
            
			PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(targetControl);
			PropertyDescriptor pd = null;
			if (coll != null)
			{
				// Only a property named "Text" is considered, and it must be a dependency
				// property. Controls without one make this method throw InvalidOperationException.
				pd = coll.Find("Text", false);
			}

			DependencyPropertyDescriptor dpd = null;
			if (pd != null)
			{
				dpd = DependencyPropertyDescriptor.FromProperty(pd);
			}

			if (dpd == null)
			{
				throw new InvalidOperationException(ValidatorStrings.ExceptionNoTextDP);
			}

			// The Text property must already be data-bound, otherwise this method throws. This is
			// why the handlers wait for initialization before calling it.
			BindingExpression be = targetControl.GetBindingExpression(dpd.DependencyProperty);

			if (be == null)
			{
				throw new InvalidOperationException(ValidatorStrings.ExceptionNoTextBinding);
			}

			b = be.ParentBinding;

			if (b == null)
			{
				throw new InvalidOperationException(ValidatorStrings.ExceptionNoParentBinding);
			}

			return b;
		}

		#endregion // validation helper methods
	}
}
