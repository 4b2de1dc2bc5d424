/*
 * Declares the enums and delegates shared by task-guide code: comparison operators, help targets,
 * icon kinds, render modes, selector states and two link-click handler signatures. HelpType,
 * IconType and selectorStateType are serializable and mapped to an XML schema namespace. The XML
 * serializer writes their member names, so renaming a member changes the serialized form.
 */
namespace Agilent.TMFramework.InternalUtils.WinForms {
    using System;
    
    
    /// <summary>
    /// The numeric values are explicit, so code that casts these to integers or stores them as
    /// integers keeps working only while the values stay fixed.
    /// </summary>
    internal enum ComparisonOperator {
        
        NoOperation = 0,
        
        NotEqual = 1,
        
        LessThan = 2,
        
        LessThanEqual = 3,
        
        Equal = 4,
        
        GreaterThanEqual = 5,
        
        GreaterThan = 6,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/GuideDefinition.xsd")]
    public enum HelpType {
        
        /// <remarks/>
        none = 0,
        
        /// <remarks/>
        topic = 1,
        
        /// <remarks/>
        index = 2,
        
        /// <remarks/>
        tableOfContents = 3,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/GuideDefinition.xsd")]
    public enum IconType {
        
        /// <remarks/>
        NoIcon = 0,
        
        /// <remarks/>
        HelpIcon = 1,
        
        /// <remarks/>
        RefreshIcon = 2,
        
        /// <remarks/>
        EditIcon = 3,
        
        /// <remarks/>
        SearchIcon = 4,
        
        /// <remarks/>
        HomeIcon = 5,
        
        /// <remarks/>
        DownloadIcon = 6,
        
        /// <remarks/>
        NextStepIcon = 7,
        
        /// <remarks/>
        OffsiteLinkIcon = 8,
        
        /// <remarks/>
        AboutIcon = 9,
        
        /// <remarks/>
        InformationIcon = 10,
        
        /// <remarks/>
        DisableIcon = 11,
        
        /// <remarks/>
        SaveConfigIcon = 12,
        
        /// <remarks/>
        AddAliasIcon = 13,
        
        /// <remarks/>
        DeleteIcon = 14,
    }
    
    /// <summary>
    /// Paired with TaskGuideUrlLinkClickedEventHandler below. Each takes the sender plus a
    /// link-specific event argument object.
    /// </summary>
    public delegate void TaskGuideLocalLinkClickedEventHandler(object sender, TaskGuideLocalLinkClickEventArgs eventArg);
    
    /// <summary>
    /// The values start at 2 rather than 0, so default(TaskGuideRenderMode) is 0, which matches
    /// neither named member.
    /// </summary>
    public enum TaskGuideRenderMode {
        
        Professional = 2,
        
        System = 3,
    }
    
    public delegate void TaskGuideUrlLinkClickedEventHandler(object sender, TaskGuideUrlLinkClickEventArgs eventArg);
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/GuideDefinition.xsd")]
    public enum selectorStateType {
        
        /// <remarks/>
        disabled = 0,
        
        /// <remarks/>
        enabled = 1,
        
        /// <remarks/>
        verified = 2,
        
        /// <remarks/>
        failedVerification = 3,
        
        /// <remarks/>
        @new = 4,
        
        /// <remarks/>
        unknown = 5,
    }
}
