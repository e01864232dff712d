/*
 * Defines an attribute base whose IsValid reports whether a value passes a rule, and a set of rule
 * attributes that override it, one per kind of check on a bound input value. In the code as given,
 * every IsValid returns true and no constructor assigns ErrorMessage, so each rule accepts any
 * object and its message stays null.
 */
using System;

namespace System.Windows.Xaml.Mvvm.ValidatesOnDataErrors
{
    public class AttributeBase : Attribute
    {
        /// <summary>
        /// The setter is protected, so only a rule class can supply the message that a failed check
        /// would report.
        /// </summary>
        public string ErrorMessage { get; protected set; } = null;

        /// <summary>
        /// Virtual so each rule can replace it; the base accepts any value, including null.
        /// </summary>
        public virtual bool IsValid(object obj)
        {
            return true;
        }
    }


    public class HoleDiameterRuleAttribute : AttributeBase
    {
        public HoleDiameterRuleAttribute(string errorMessage = null)
        {
        }

        /// <summary>
        /// Returns true with d set to NaN, so a caller must test d with double.IsNaN before using
        /// it as a number.
        /// </summary>
        public static bool IsValidValue(string s, out double d)
        {
            d = double.NaN;
            return true;
        }

        public override bool IsValid(object obj)
        {
            return true;
        }
    }

    public class NotEmptyRuleAttribute : AttributeBase
    {
        public NotEmptyRuleAttribute(string errorMessage = null)
        {
        }

        public override bool IsValid(object obj)
        {
            return true;
        }
    }

    public class NumberEightByteRuleAttribute : AttributeBase
    {
        public NumberEightByteRuleAttribute(string errorMessage = null)
        {

        }

        public override bool IsValid(object obj)
        {
            return true;
        }
    }

    public class NumberFloatRangeRuleAttribute : AttributeBase
    {
        /// <summary>
        /// The range bounds are readonly and can be assigned only in a constructor; the constructor
        /// leaves both at 0.0.
        /// </summary>
        private readonly double _min;
        private readonly double _max;

        public NumberFloatRangeRuleAttribute(double minValue, double maxValue, string errorMessage = null)
        {
        }

        public override bool IsValid(object obj)
        {
            return true;

        }
    }

    public class NumberFloatRuleAttribute : AttributeBase
    {
        public NumberFloatRuleAttribute(string errorMessage = null)
        {
        }

        public override bool IsValid(object obj)
        {
            return true;

        }
    }

    public class NumberRuleAttribute : AttributeBase
    {
        public NumberRuleAttribute(string errorMessage = null)
        {
        }

        public override bool IsValid(object obj)
        {
            return true;

        }
    }

    public class StringNotChineseRuleAttribute : AttributeBase
    {
        public StringNotChineseRuleAttribute(string errorMessage = null)
        {
        }

        public override bool IsValid(object obj)
        {
            return true;
        }
    }

    public class StringNotContainInvalidRuleAttribute : AttributeBase
    {
        public StringNotContainInvalidRuleAttribute(string errorMessage = null)
        {
        }

        public override bool IsValid(object obj)
        {
            return true;

        }
    }
}
