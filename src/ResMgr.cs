using System;
using System.Resources;
using System.Windows.Forms;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
/// <summary>
/// Provides access to string resources.
/// </summary>
/// <remarks>
/// This class provides a strong type based resource accessor,
/// Instead of looking up a resource using a string, you can get easy access using a static property. For example to get the
/// StepStatus string you can use ResMgr.StepStatus.
/// </remarks>
internal sealed class ResMgr
{

	/// <summary>
	/// Created lazily on first use and shared by all threads.
	/// </summary>
	private static ResourceManager s_rm = null;
	/// <summary>
	/// Private, because the class is used only through its static members.
	/// </summary>
	ResMgr()
	{
	}

    /// <summary>
    /// Provide access to the ResourceManager
    /// </summary>
	internal static ResourceManager ResourceManager
	{
		get
		{
			// This unlocked check is only a fast path. InitResourceManager checks again under the
			// lock.
			if (s_rm == null)
			{
				InitResourceManager ();
			}
			return (s_rm);
		}
	}

    /// <summary>
    /// Create the ResourceManager to manage the project resources.
    /// </summary>
	private static ResourceManager InitResourceManager()
	{
		if (s_rm == null)
		{
			System.Type type = typeof(ResMgr);

			// Locks on the Type object, which any code in the process can also lock.
			lock (type)
			{
				// Checked again inside the lock, so two threads that both passed the outer check
				// create only one manager.
				if (s_rm == null)
				{
					// Now create the Resource Manager using the .resources file.
					string resourceFileName = type.Namespace+".Res";
					// The base name is the namespace plus ".Res" and must match the embedded
					// .resources name. It is looked up in the assembly that contains ResMgr.
					s_rm = new System.Resources.ResourceManager(resourceFileName, type.Module.Assembly);
				}
			}

		}

		return (s_rm);
	}

    /// <summary>
    /// Returns the string resource with the given name.
    /// </summary>
    internal static string GetString(string name)
    {
        if (s_rm == null)
        {
            InitResourceManager ();
        }

        // ResourceManager.GetString returns null when the name is absent. It throws
        // MissingManifestResourceException when the base resources cannot be found at all.
        return (s_rm.GetString (name));
    }


    /// <summary>
    /// Returns the string resource with the given name.
    /// </summary>
    internal static string GetString(string name, System.Globalization.CultureInfo culture)
    {
        if (s_rm == null)
        {
            InitResourceManager ();
        }

        // A null culture falls back to the current UI culture.
        return (s_rm.GetString (name, culture));
    }


    /// <summary>
    /// Returns the object resource with the given name.
    /// </summary>
    internal static object GetObject(string name)
    {
        if (s_rm == null)
        {
            InitResourceManager ();
        }

        return (s_rm.GetObject (name));
    }


    /// <summary>
    /// Returns the object resource with the given name.
    /// </summary>
    internal static object GetObject(string name, System.Globalization.CultureInfo culture)
    {
        if (s_rm == null)
        {
            InitResourceManager ();
        }

        return (s_rm.GetObject (name, culture));
    }

    /// <summary>
    /// Each read performs a fresh lookup in the current UI culture, so values follow culture
    /// changes.
    /// </summary>
    internal static string StepStatus {get{return GetString("StepStatus");}}
    internal static string ItemSorterEx_WrongType {get{return GetString("ItemSorterEx_WrongType");}}
    internal static string ErrorConnectionFailed {get{return GetString("ErrorConnectionFailed");}}
    internal static string ErrorConnectionStatus {get{return GetString("ErrorConnectionStatus");}}
    internal static string ErrorUploadStatus {get{return GetString("ErrorUploadStatus");}}
    internal static string ErrorReportSuccess {get{return GetString("ErrorReportSuccess");}}
    internal static string ErrorReportFailed {get{return GetString("ErrorReportFailed");}}

    internal static string AboutBox_VerInfoOpened {get {return GetString("AboutBox_VerInfoOpened");}}
    internal static string AboutBox_VerInfoClosed {get {return GetString("AboutBox_VerInfoClosed");}}
    /// <summary>
    /// These resource keys carry a "ModuleVerInfo_" prefix that the property names drop.
    /// </summary>
    internal static string ClipboardCopy_ModuleNameHdr {get{return GetString("ModuleVerInfo_ClipboardCopy_ModuleNameHdr");}}
    internal static string ClipboardCopy_FileVersionHdr {get{return GetString("ModuleVerInfo_ClipboardCopy_FileVersionHdr");}}
    internal static string ClipboardCopy_AssemblyVersionHdr {get{return GetString("ModuleVerInfo_ClipboardCopy_AssemblyVersionHdr");}}
    internal static string ClipboardCopy_DateHdr {get{return GetString("ModuleVerInfo_ClipboardCopy_DateHdr");}}

    /// <summary>
    /// These keys carry a "TaskGuide_" prefix that the property names drop.
    /// </summary>
    internal static string ValidationEventHandlerError {get{return GetString("TaskGuide_ValidationEventHandlerError");}}
    internal static string SchemaValidationEventHandlerError {get{return GetString("TaskGuide_SchemaValidationEventHandlerError");}}
    internal static string ErrorConstructingTaskGuideContext {get{return GetString("TaskGuide_ErrorConstructingTaskGuideContext");}}
    internal static string ErrorOpeningTaskGuideDefinition {get{return GetString("TaskGuide_ErrorOpeningTaskGuideDefinition");}}
    internal static string BadXmlElementFound {get{return GetString("TaskGuide_BadXmlElementFound");}}
    internal static string ErrorGettingResourceStream {get{return GetString("TaskGuide_ErrorGettingResourceStream");}}
    internal static string ErrorLoadingSchemaDefinition {get{return GetString("TaskGuide_ErrorLoadingSchemaDefinition");}}
    internal static string MissingContextNameAttribute {get{return GetString("TaskGuide_MissingContextNameAttribute");}}
    internal static string ArgumentStringCannotBeNull {get{return GetString("TaskGuide_ArgumentStringCannotBeNull");}}
    internal static string ArgumentStringCannotBeEmpty {get{return GetString("TaskGuide_ArgumentStringCannotBeEmpty");}}
    internal static string TaskguideCaptionFormat {get{return GetString("TaskGuide_CaptionHeaderFormat");}}
    internal static string TaskguideForwardButtonToolTip {get{return GetString("TaskGuide_ForwardButtonToolTip");}}
    internal static string TaskguideBackButtonToolTip {get{return GetString("TaskGuide_BackButtonToolTip");}}

    
    internal static string ElementNotExpected (string found,
                                                string expected,
                                                int line, int position)
    {
		// The resource format gets {0} found, {1} expected, {2} line and {3} position. A missing
		// resource makes the format null, and string.Format then throws ArgumentNullException. A
		// placeholder above {3} throws FormatException.
		return string.Format (GetString("TaskGuide_ElementNotExpected"),
                                                found,expected,line,position);
	}
    
    
    internal static string AttributeMissing (string attribute,
                                                int line, int position)
    {
		// The resource format gets {0} attribute, {1} line and {2} position.
		return string.Format (GetString("TaskGuide_AttributeMissing"),attribute, line, position);
	}
}

}
