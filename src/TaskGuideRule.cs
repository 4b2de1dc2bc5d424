namespace Agilent.TMFramework.InternalUtils.WinForms
{
    using System;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    /// Used to check a specific property of an object to see if it meets a certain criteria.  This is
    /// used to determine if a particular control should be enabled or disabled at a certain time.
    /// </summary>
    internal class TaskGuideRule
    {
        /// <summary>
        /// The comparison operators, listed in the order in which they will be examined in the expression.
        /// </summary>
        internal static string[] s_operatorStrings = new string[] { "<=", ">=", "==", "!=", "<", ">", "=" };

        /// <summary>
        /// The corresponding enumeration value for each comparison operator in s_operatorStrings.
        /// </summary>
        private static ComparisonOperator[] s_operators = new ComparisonOperator[] { ComparisonOperator.LessThanEqual, ComparisonOperator.GreaterThanEqual, ComparisonOperator.Equal, ComparisonOperator.NotEqual, ComparisonOperator.LessThan, ComparisonOperator.GreaterThan, ComparisonOperator.Equal };

        /// <summary>
        /// Used to compare objects.
        /// </summary>
        private static Comparer s_compare = new Comparer(CultureInfo.InvariantCulture);

        /// <summary>
        /// Property name.
        /// </summary>
        private string m_name;

        /// <summary>
        /// How the object is being compared to the value.
        /// </summary>
        private ComparisonOperator m_compareOperator;

        /// <summary>
        /// The boxed value to which the object is being compared.
        /// </summary>
        private object m_value;

        /// <summary>
        /// Creates a new instance with the specified parameters.
        /// </summary>
        internal TaskGuideRule(string name, ComparisonOperator compareOperator, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            Initialize(name, compareOperator, value);
        }

        /// <summary>
        /// Creates a new instance based on the specified rule.
        /// </summary>
        internal TaskGuideRule(string rule)
        {
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }

            Initialize(rule);
        }

        /// <summary>
        /// Performs initialization task for the constructors.
        /// </summary>
        private void Initialize(string name, ComparisonOperator compareOperator, string value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Interning makes equal names share one string instance. The value stays a string
            // until Matches converts it.
            m_name = string.Intern(name.Trim());
            m_value = value.Trim();
            m_compareOperator = compareOperator;
        }

        /// <summary>
        /// Performs initialization task for the constructors.
        /// </summary>
        /// <param name="rule"></param>
        private void Initialize(string rule)
        {
            // An empty rule gets NoOperation, which none of the checks in Matches accept, so it
            // never matches.
            if (rule.Length == 0)
            {
                Initialize(string.Empty, ComparisonOperator.NoOperation, string.Empty);
                return;
            }

            int operatorIndex = -1;
            int i = 0;
            string name;
            string value;

            // Two-character operators come first so "Count<=5" is not read as "<" with the value
            // "=5". The first operator in list order that is found wins, not the leftmost one in
            // the text.
            foreach (string operatorString in s_operatorStrings)
            {
                operatorIndex = rule.IndexOf(operatorString);

                // An operator at position 0 has no name and is not accepted. If nothing else
                // applies, e.g. "=Ready", the whole rule becomes the value compared with State.
                if (operatorIndex > 0)
                {
                    name = rule.Substring(0, operatorIndex);
                    // For "Count >= 5" this gives "Count " and " 5", which Initialize trims.
                    value = rule.Substring(operatorIndex + operatorString.Length, rule.Length - operatorIndex - operatorString.Length);

                    Initialize(name, s_operators[i], value);
                    return;
                }

                // Keeps s_operators aligned with s_operatorStrings; both "==" and "=" map to
                // Equal.
                i++; // keep track of operator we're currently looking at.
            }

            // A rule with no operator, e.g. "Ready", means State == "Ready".
            Initialize("State", ComparisonOperator.Equal, rule);
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public object Value
        {
            get
            {
                return m_value;
            }
        }

        public ComparisonOperator Comparison
        {
            get
            {
                return m_compareOperator;
            }
        }

        /// <summary>
        /// Determines whether or not 'value' meets this instance's criteria.
        /// </summary>
        public bool Matches(object value)
        {
            // Protect against careless users of this class.
            if (m_value == null)
            {
                return false;
            }

            // No value means the rule can't match.
            if (value == null)
            {
                return false;
            }

            // Make sure the rule has the same type as the value being compared.
            if (value.GetType() != m_value.GetType())
            {
                // If parsing fails, the catch returns false and the stored value stays a string,
                // so the next call tries again.
                try
                {
                    // Once converted, the stored value keeps the converted type for subsequent calls.

                    if (m_value is string)
                    {
                        if (value is Enum)
                        {
                            // Enum names are parsed case-insensitively. After any conversion, a
                            // value of a different type takes the else branch and returns false.
                            m_value = Enum.Parse(value.GetType(), m_value as string, true);
                        }
                        else if (value is int)
                        {
                            m_value = Int32.Parse(m_value as string);
                        }
                        else if (value is double)
                        {
                            m_value = Double.Parse(m_value as string);
                        }
                        else // we have no clue what type 'value' is, so just do ToString.
                        {
                            // Only the argument is converted, so the rule keeps its string and
                            // compares as text.
                            value = value.ToString();
                        }
                    }
                    else
                    {
                        return false; // We have no means of converting the user's string into whatever type 'value' is.
                    }
                }
                catch
                {
                    return false; // There was a type mismatch between value and m_value.
                }
            }

            int comparisonResult = 0;

            try
            {
                // Strings are compared with the fixed culture given to s_compare, not the thread
                // culture. Values that can't be compared throw and give false.
                comparisonResult = s_compare.Compare(value, m_value);
            }
            catch
            {
                return false; // There was a type mismatch between value and m_value.
            }

            // check for equality
            if (comparisonResult == 0)
            {
                if ((m_compareOperator == ComparisonOperator.Equal) || (m_compareOperator == ComparisonOperator.GreaterThanEqual) || (m_compareOperator == ComparisonOperator.LessThanEqual))
                {
                    return true;
                }
            }

            if (comparisonResult < 0)
            {
                if ((m_compareOperator == ComparisonOperator.LessThan) || (m_compareOperator == ComparisonOperator.NotEqual) || (m_compareOperator == ComparisonOperator.LessThanEqual))
                {
                    return true;
                }
            }

            if (comparisonResult > 0)
            {
                if ((m_compareOperator == ComparisonOperator.GreaterThan) || (m_compareOperator == ComparisonOperator.NotEqual) || (m_compareOperator == ComparisonOperator.GreaterThanEqual))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
