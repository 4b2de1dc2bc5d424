using System.Windows.Forms;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
	/// <summary>
	/// Task guide control for displaying local links. It behaves as its URL twin (icon from the
	/// image list by name, selectWhen rules, click on text or icon raises LinkClicked), and its
	/// definition carries no URL, so Url stays empty.
	/// </summary>
	internal class TaskGuideLocalLinkControl : TaskGuideUrlLinkControl
	{
		/// <summary>
		/// Define one instance of a local link to display
		/// </summary>
		/// <param name="definition">object that defines a LocalLink element as contained in the task guide page definition file</param>
		internal void Define(LocalLinkType definition, ImageList imageList, string[] imageNames)
		{
			UrlLinkType link = new UrlLinkType();
			link.Action = definition.Action;
			link.icon = definition.icon;
			link.iconSpecified = definition.iconSpecified;
			link.LinkText = definition.LinkText;
			link.LinkTip = definition.LinkTip;
			Define(link, imageList, imageNames);
		}
	}
}
