/*
 * Carries a clicked task guide link's details to event handlers. Each internal constructor reads
 * Action, HelpTopic, HelpKind and, for URL links, Url from the link control, and stores them with
 * the item number its caller passes. The properties only read fields set in the constructor, so an
 * args object does not change after it is created.
 */
using System;
using System.Windows.Forms;
using System.Resources;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
	/// <summary>
	/// Event data for a click on a local task guide link.
	/// </summary>
	public class TaskGuideLocalLinkClickEventArgs : EventArgs
	{
        private HelpType m_helpContext;

        private int m_itemNumber;

        private string m_action = string.Empty;

        private string m_helpTopic = string.Empty;

        // construct only allowed internal
        internal TaskGuideLocalLinkClickEventArgs (
                    TaskGuideLocalLinkControl control, int itemNumber)
		{
            // The item number comes from the constructor's caller, not from the control.
            m_itemNumber = itemNumber;
            m_action = control.Action;
            m_helpTopic = control.HelpTopic;
            m_helpContext = control.HelpKind;
		}

        public string Action {get{return m_action;}}

        public string HelpTopic {get{return m_helpTopic;}}

		public HelpType HelpKind{ get {return m_helpContext;}}

        public int ItemNumber {get{return m_itemNumber;}}
	}



	public class TaskGuideUrlLinkClickEventArgs : EventArgs
	{
        private HelpType m_helpContext;

        private int m_itemNumber;

        private string m_action = string.Empty;

        private string m_helpTopic = string.Empty;

        private string m_url = string.Empty;

        internal TaskGuideUrlLinkClickEventArgs (
                    TaskGuideUrlLinkControl control, int itemNumber)
		{
            m_itemNumber = itemNumber;
            m_action = control.Action;
            // Only the URL variant reads Url; the local-link args have no Url property.
            m_url = control.Url;
            m_helpTopic = control.HelpTopic;
            m_helpContext = control.HelpKind;
		}

		public object Action{ get {return m_action;}}

        public string Url{ get {return m_url;}}

        public string HelpTopic{ get {return m_helpTopic;}}

		public HelpType HelpKind{ get {return m_helpContext;}}

        public int ItemNumber {get{return m_itemNumber;}}
	}
}
