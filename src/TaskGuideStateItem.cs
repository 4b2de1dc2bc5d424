namespace Agilent.TMFramework.InternalUtils.WinForms
{
    using System;

    /// <summary>
    /// A named value that the task guide's selectWhen rules are matched against.
    /// </summary>
    public class TaskGuideStateItem
    {
        private string m_name;
        private object m_value;

        /// <summary>
        /// Creates a state item with its name and first value.
        /// </summary>
        public TaskGuideStateItem(string name, object value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            m_name = name;
            m_value = value;
        }

        /// <summary>
        /// The name that a rule refers to, e.g. "Mode" in "Mode>=2".
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// The current value. Setting a different value raises ValueChanged.
        /// </summary>
        public object Value
        {
            get { return m_value; }
            set
            {
                if (object.Equals(m_value, value))
                {
                    return;
                }
                m_value = value;
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when Value changes.
        /// </summary>
        public event EventHandler ValueChanged;

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }
    }
}
