/*
 * Gathers an error description, optional contact details, a formatted exception dump and optional
 * file attachments into one plain-text report, then posts it as form fields to a fixed web
 * address. The constructors check and store the inputs, and they build the exception dump at once
 * through CreateExceptionReport, which chains the static helpers for the exception chain, the
 * operating system, the loaded modules and the threads. GenerateFullErrorReport puts the sections
 * and Base64 attachments together only at send time, so the properties and FileAttachments can
 * change until SendReport is called. The static helpers and SendReport catch their own exceptions;
 * they return empty text or do nothing rather than throw.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
	/// <summary>
	/// None of the string fields is ever null: every constructor argument and setter turns null
	/// into an empty string, so later code can test Length without null checks.
	/// </summary>
	public class ErrorReporter
	{
		#region Constructors
		/// <summary>
		/// Exception-only form: the error report and contact information start empty, and the
		/// exception is turned into report text right away.
		/// </summary>
		public ErrorReporter(string emailAddress, string errorSource, 
							 Exception exception) : 
			this(emailAddress, errorSource, string.Empty, string.Empty, exception)
		{}

		/// <summary>
		/// Text-only form for errors that are not exceptions; ExceptionReport stays empty unless it
		/// is set later.
		/// </summary>
		public ErrorReporter(string emailAddress, string errorSource, string errorReport) : 
			this(emailAddress, errorSource, errorReport, string.Empty, null)
		{}

	    /// <summary>
	    /// Used both by the connection test and by SendReport; DestinationUrl has no setter, so
	    /// every instance reports to the same address.
	    /// </summary>
	    private string m_destinationUrl = "http://www.defect-portal.example/find/adndefsub";
		private string m_emailAddress = string.Empty;
		private string m_emailSubject = string.Empty;
		private string m_errorSource = string.Empty;
		private string m_contactInfo = string.Empty;
		private string m_errorReport = string.Empty;
		private string m_exceptionReport = string.Empty;

        public ErrorReporter(string emailAddress, string errorSource, 
            string errorReport, string contactInfo, Exception exception)
        {
        	if (emailAddress == null)
			{
				throw new System.ArgumentNullException("emailAddress");
			}
            // The address needs at least one colon, and the part before the first colon is later
            // sent as the product name. For example "abc:x@y" splits into two parts and passes,
            // while "x@y" gives one part and throws.
            if (emailAddress.Split(':').Length < 2)
            {
                throw new System.ArgumentException(
                    "Invalid format. Should be 'AdnProductName:email_account@domain.com'",
                    "emailAddress");
            }

			m_emailAddress = emailAddress;
			m_errorSource = (errorSource != null) ? errorSource : string.Empty;
			m_errorReport = (errorReport != null) ? errorReport : string.Empty;
			m_contactInfo = (contactInfo != null) ? contactInfo : string.Empty;

			// The dump is taken at construction, so its module and thread lists describe the
			// process as it was when the reporter was created, not when it sends.
			if (exception != null)
			{
				m_exceptionReport = CreateExceptionReport(exception);
			}
        }
		#endregion

		#region Properties
		public string DestinationUrl
		{
			get{ return m_destinationUrl; }
		}
		/// <summary>
		/// Description of error report destination email address.
		/// </summary>
		public string EmailAddress
		{
			get{ return m_emailAddress; }
		}
		/// <summary>
		/// Description of error report email subject.
		/// </summary>
		public string EmailSubject
		{
			get{ return m_emailSubject; }
			set{ m_emailSubject = (value != null) ? value : string.Empty; }
		}
		/// <summary>
		/// Description of user's contact information.
		/// </summary>
		public string ContactInformation
		{
			get{ return m_contactInfo; }
			set{ m_contactInfo = (value != null) ? value : string.Empty; }
		}
		/// <summary>
		/// Description of error source - might be exception location.
		/// </summary>
		public string ErrorSource
		{
			get{ return m_errorSource; }
			set{ m_errorSource = (value != null) ? value : string.Empty; }
		}
		/// <summary>
		/// Description of error. The need not be an exception.
		/// </summary>
		public string ErrorReport
		{
			get{ return m_errorReport; }
			set{ m_errorReport = (value != null) ? value : string.Empty; }
		}
		/// <summary>
		/// Description of exception.
		/// </summary>
		public string ExceptionReport
		{
			get{ return m_exceptionReport; }
			set{ m_exceptionReport = (value != null) ? value : string.Empty; }
		}
		/// <summary>
		/// Use StringCollection for file attachment paths.
		/// </summary>
		public StringCollection FileAttachments
		{
			// Created on first read, so m_fileAttachments stays null until a caller asks for the
			// collection; GenerateFullErrorReport checks for that null.
			get
			{
				if (m_fileAttachments == null)
				{
					m_fileAttachments = new StringCollection();
				}
				return m_fileAttachments;
			}
		}
		#endregion

        private StringCollection m_fileAttachments;
        /// <summary>
        /// Files of this many bytes or more, 5 * 1024 * 1024 = 5,242,880, are replaced in the
        /// report by a note.
        /// </summary>
        private const long c_maxFileSize = 5 * 1024 * 1024;	//5MB

        /// <summary>
        /// Sections come in a fixed order (contact, additional information, exception, then
        /// attachments), and each one is left out when its text is empty. Each call reads and
        /// encodes every existing attachment again; a path that does not exist gets a
        /// does-not-exist line instead.
        /// </summary>
        public string GenerateFullErrorReport()
        {
            StringBuilder errorMessage = new StringBuilder(20000);

            errorMessage.Append("\n\n");

            if (m_contactInfo.Length > 0)
            {
                errorMessage.AppendFormat("*** Contact Information ***\n{0}\n", m_contactInfo);
            }
            if (m_errorReport.Length > 0)
            {
                errorMessage.AppendFormat("*** Additional Information ***\n{0}\n", m_errorReport);
            }
            if (m_exceptionReport.Length > 0)
            {
                errorMessage.AppendFormat("*** Exception Information ***\n{0}\n", m_exceptionReport);
            }

            if (m_fileAttachments != null)
            {
                foreach (string filename in m_fileAttachments)
                {
                    if (File.Exists(filename))
                    {
                        errorMessage.AppendFormat(
                            "*** File attachment \"{0}\" encoded in Base64 ***\n", filename);
                        errorMessage.Append(GetFileContentsAsBase64String(filename));
                    }
                    else
                    {
                        errorMessage.AppendFormat(
                            "*** File attachment \"{0}\" does not exist ***\n", filename);
                    }
                    errorMessage.Append("\n\n");
                }
            }
            return errorMessage.ToString();
        }

        /// <summary>
        /// Posts the report as form fields. Any failure, such as an unreachable server or a
        /// rejected post, is caught and discarded, so the caller cannot tell whether the report
        /// arrived.
        /// </summary>
        public void SendReport()
        {
            WebClient client = null;
            try
            {
                client = new WebClient();

                string emailSubject = m_emailSubject;
                // With no explicit subject, the error source supplies one; for example the source
                // "Loader" gives "Error Report: Loader", and an empty source gives "Error Report:
                // ".
                if (m_emailSubject.Length == 0)
                {
                    emailSubject = string.Format("Error Report: {0}", m_errorSource);
                }

                // Create a new NameValueCollection instance to hold some custom parameters to be posted to the URL.
                System.Collections.Specialized.NameValueCollection myNameValueCollection =
                    new System.Collections.Specialized.NameValueCollection();

                string toProduct = "Toolkit";
                string[] destEmailParts = m_emailAddress.Split(':');
                // The default is replaced at once. The constructor guaranteed at least two parts,
                // so index 0 always exists; "abc:x@y" gives "abc", while the full address still
                // goes out as product_email_to.
                toProduct = destEmailParts[0];

                // Add necessary parameter/value pairs to the name/value container.
                myNameValueCollection.Add("CONTENT_ID", @"880");
                myNameValueCollection.Add("site_name", @"TMSW Defect Report");
                myNameValueCollection.Add("product_email_to", m_emailAddress);
                myNameValueCollection.Add("send_from", @"reports@defect-portal.example");
                myNameValueCollection.Add("subject", emailSubject);
                myNameValueCollection.Add("all_variables", @"Product,Problem");
                myNameValueCollection.Add("required_variables", @"Product,Problem");
                myNameValueCollection.Add("Product", toProduct);
                // The whole report, attachments included, travels as this one form field, so its
                // size grows with every Base64 attachment.
                myNameValueCollection.Add("Problem", GenerateFullErrorReport());
                myNameValueCollection.Add("action.ADN.submit_support", @"1");

                // A first request to the fixed address serves only to learn the final address
                // after any redirects; the values are then posted to that final address rather
                // than to the original.
                System.Net.WebRequest request = System.Net.WebRequest.
                    Create(m_destinationUrl);
                System.Uri responseUri;
                using (System.Net.WebResponse redirectResponse = request.GetResponse())
                {
                    responseUri = redirectResponse.ResponseUri;
                }

                // UploadValues sends the collection as a URL-encoded form with POST; the server's
                // reply is ignored.
                client.UploadValues(responseUri.ToString(), myNameValueCollection);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the file as Base64 text broken into 76-character lines, or a one-line note when
        /// the file is too large or cannot be read, so every existing attachment gets some text. An
        /// empty file gives an empty string.
        /// </summary>
        private string GetFileContentsAsBase64String(string filename)
        {
            string base64FileContents = string.Empty;

            FileStream instream = null;
            try
            {
                instream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                if (instream.Length < c_maxFileSize)
                {
                    byte[] binaryContents = new byte[instream.Length];
                    instream.Read(binaryContents, 0, binaryContents.Length);
                    if (binaryContents != null && binaryContents.Length > 0)
                    {
                        base64FileContents =
                            Convert.ToBase64String(binaryContents, 0,
                            binaryContents.Length);

                        // Insert 'Line feed + carriage returns' to enable correct Mime
                        // encoding interpretation of attachments
                        StringBuilder fileContentsWithLines =
                            new StringBuilder(
                            base64FileContents.Length + base64FileContents.Length / 76 * 2 + 2);
                        // Example: 200 encoded characters give lines of 76, 76 and 48 characters,
                        // each followed by CR LF, and the loop is followed by one more CR LF.
                        for (int subStart = 0;
                            subStart < base64FileContents.Length;
                            subStart += 76)
                        {
                            // Only the last chunk can be shorter than 76, unless the length
                            // divides evenly by 76.
                            int subLength = base64FileContents.Length - subStart;
                            fileContentsWithLines.Append(base64FileContents,
                                subStart, (subLength >= 76) ? 76 : subLength);
                            fileContentsWithLines.Append("\r\n");
                        }
                        fileContentsWithLines.Append("\r\n");
                        base64FileContents = fileContentsWithLines.ToString();
                    }
                }
                else
                {
                    // The file's content is dropped, and only its name and size in bytes go into
                    // the report.
                    base64FileContents = string.Format("File \"{0}\" is too long, {1} bytes",
                        filename, instream.Length);
                }
            }
            catch (Exception e)
            {
                // A read failure turns into text in place of the attachment, so a single bad file
                // does not stop the report from being built.
                base64FileContents = string.Format(
                    "Exception occurred trying to read attachment \"{0}\"\n{1}",
                    filename, e.ToString());
            }
            finally
            {
                if (instream != null)
                {
                    // Runs on success and on failure, so the file handle is released whether or
                    // not reading throws.
                    instream.Close();
                }
            }

            return base64FileContents;
        }

        public bool TestConnectionToDestinationUrl()
        {
            // The default timeout is 10,000 ms, which is ten seconds.
            return TestConnectionToDestinationUrl(10000);
        }

	    /// <summary>
	    /// Any successful response counts as connected. A WebException, which also covers timeouts
	    /// and HTTP error statuses, or any other exception gives false.
	    /// </summary>
	    public bool TestConnectionToDestinationUrl(int millisecsTimeout)
		{
            bool connected = false;

            try
            {
                Uri destUri = new Uri(m_destinationUrl);
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(destUri);
                webRequest.Timeout = millisecsTimeout;
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                webResponse.Close();
                connected = true;
            }
            catch (WebException)
            {
                connected = false;
            }
            catch (Exception)
            {
                connected = false;
            }

            return connected;
		}

        /// <summary>
		/// Creates a string containing interesting information about
        /// an exception.
        /// </summary>
        /// <param name="exception">Exception to report about.</param>
        /// <returns>A formatted string containing interesting information about
        /// the exception.</returns>
        public static string CreateExceptionReport(Exception exception)
        {
            // Sections are joined in the order exception, operating system, modules, threads. Each
            // helper catches its own failures and returns empty text, so one failed section leaves
            // the others in place.
            string exceptionReport = string.Empty;

            try
            {
                StringBuilder sb = new StringBuilder(2 * 1024 /*2K*/);

                sb.Append(GetExceptionInformation(exception));
                sb.Append(GetPlatformInformation());
                sb.Append(GetProcessModuleInformation());
                sb.Append(GetProcessThreadInformation());

                exceptionReport = sb.ToString();
            }
            catch (Exception) { }

            return exceptionReport;
		}

		/// <summary>
		/// Creates an exception report containing interesting information about the
		/// exception.
		/// </summary>
		/// <param name="exception">Exception to report about.</param>
		/// <returns>A formatted string containing interesting information about the
		/// exception.</returns>
		public static string GetExceptionInformation(Exception exception)
		{
			string exceptionInformationReport = string.Empty;

			if (exception == null)
			{
				return exceptionInformationReport;
            }

			try
			{
				StringWriter stringWriter = new StringWriter();

				// The header names the main module of the running process, not the assembly that
				// threw.
				ProcessModule procModule = Process.GetCurrentProcess().MainModule;
				string myAppModuleName = procModule.ModuleName;
                string myAppFileVersion = procModule.FileVersionInfo.FileVersion;
                stringWriter.Write("Exception Location - App: {0}, FileVersion: {1}\n",
				                   myAppModuleName, myAppFileVersion);

				// Frame 0 is where the exception was thrown, so the Module line names the class of
				// the throwing method; an exception that was never thrown has no frames, and the
				// line is skipped.
				StackTrace st = new StackTrace(exception, true);
				if (st.FrameCount > 0)
				{
					// Get the top stack frame and use it to display the methods 
					// name and class.
					StackFrame sf = st.GetFrame(0);
					string className = sf.GetMethod().DeclaringType.FullName;
					stringWriter.WriteLine(".....................Module: {0}", className);
				}
				stringWriter.WriteLine();

				int exceptionCount = 0;
				// Walks the InnerException chain from the outermost exception inward, counting
				// from 1; an exception that wraps one inner exception produces an Exception 1
				// block and an Exception 2 block.
				for (Exception ex = exception; ex != null; ex = ex.InnerException)
				{
					stringWriter.WriteLine("Exception {0}: {1}", ++exceptionCount, ex.GetType().ToString());
					stringWriter.WriteLine("Message:  {0}", ex.Message);
					stringWriter.WriteLine("Source:   {0}", ex.Source);
					stringWriter.WriteLine("Site:     {0}", ex.TargetSite);
					stringWriter.WriteLine(GetStackTraceReport(ex));
				}

				exceptionInformationReport = stringWriter.ToString();
            }
            catch { }

			return exceptionInformationReport;
        }

        public static string GetStackTraceReport(Exception exception)
        {
            string trace = string.Empty;

            try
            {
                StringWriter stringWriter = new StringWriter();
                // For an exception that was never thrown, StackTrace is null and the StringReader
                // constructor throws, so the method returns an empty string with no heading.
                StringReader stringReader = new StringReader(exception.StackTrace);

                stringWriter.WriteLine("   *** Stack Trace ***");
                for (string line = stringReader.ReadLine(); line != null; line = stringReader.ReadLine())
                {
                    stringWriter.WriteLine(line);
                }
                trace = stringWriter.ToString();
            }
            catch  { }

            return trace;
        }

        public static string GetPlatformInformation()
        {
            string platformInformation = string.Empty;

			try
			{
				StringWriter stringWriter = new StringWriter();

				stringWriter.Write("*** Operating System Information ***\n");

				stringWriter.Write(Environment.OSVersion.ToString() + "\n\n");

				platformInformation = stringWriter.ToString();
			}
            catch (Exception) { }

			return platformInformation;
		}

        public static string GetProcessModuleInformation()
		{
			string processModuleInformation = string.Empty;

			try
			{
				StringWriter stringWriter = new StringWriter();

				stringWriter.Write("*** Loaded Modules ***\n");

				// Maps each module file path of every loaded assembly to that assembly's version;
				// the Contains check keeps a repeated path from making Add throw, so the first
				// assembly to claim a path wins. The capacity is only a size hint.
				Hashtable assemblyFiles = new Hashtable(Process.GetCurrentProcess().Modules.Count);
				{
					foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						foreach (Module assemblyModule in assembly.GetModules(true))
						{
							if (!assemblyFiles.Contains(assemblyModule.FullyQualifiedName))
							{
								assemblyFiles.Add(assemblyModule.FullyQualifiedName,
								                  assembly.GetName().Version.ToString());
							}
						}
					}
				}
				int moduleCount = 0;
				foreach (ProcessModule module in Process.GetCurrentProcess().Modules)
				{
					stringWriter.WriteLine("Module {0}: {1}", ++moduleCount, module.ModuleName);

					FileVersionInfo pvi = module.FileVersionInfo;
					stringWriter.WriteLine("  File version: {0}.{1}.{2}.{3}", 
					                       pvi.FileMajorPart, pvi.FileMinorPart, 
					                       pvi.FileBuildPart, pvi.FilePrivatePart);
					string assemblyVersion = string.Empty;
					// Only process modules whose file path exactly matches a path in the assembly
					// map get an Assembly version line; modules with no match get none.
					if (assemblyFiles.Contains(module.FileName))
					{
						assemblyVersion = (string)assemblyFiles[module.FileName];
						stringWriter.WriteLine("  Assembly version: {0}", assemblyVersion);
					}

					System.DateTime fileLastWriteTime = File.GetLastWriteTime(module.FileName);
					stringWriter.WriteLine("  File date: {0:yyyy-MM-dd HH:mm:ss tt}", fileLastWriteTime);
					// X8 prints at least eight hex digits and more when a 64-bit address needs
					// them.
					stringWriter.WriteLine("  Base address: 0x{0:X8}", module.BaseAddress.ToInt64());
					stringWriter.WriteLine("  Module memory size: {0} bytes", module.ModuleMemorySize);
					stringWriter.WriteLine();
				}

				stringWriter.WriteLine();

				processModuleInformation = stringWriter.ToString();
			}
            catch  { }

			return processModuleInformation;
        }

        public static string GetProcessThreadInformation()
		{
			string processThreadInformation = string.Empty;

			try
			{
				StringWriter stringWriter = new StringWriter();

				stringWriter.Write("*** Threads ***\n");

				int threadCount = 0;
				// Each thread's state and processor times are read one after another, so the
				// values are not one consistent snapshot.
				foreach (ProcessThread thread in Process.GetCurrentProcess().Threads)
				{
					stringWriter.WriteLine("Thread {0}: Id: {1}", ++threadCount, thread.Id);
					stringWriter.Write("  Thread state:{0}", thread.ThreadState);
					// ThreadState here is the System.Diagnostics enumeration. WaitReason is read
					// only for waiting threads because ProcessThread throws when it is read in any
					// other state.
					if (thread.ThreadState == ThreadState.Wait)
					{
						stringWriter.Write(", Wait reason: {0}", thread.WaitReason);
					}
					stringWriter.WriteLine();
					stringWriter.WriteLine("  Base priority: {0}, Current Priority: {1}, Priority boost enabled: {2}", 
                        thread.BasePriority, thread.CurrentPriority, thread.PriorityBoostEnabled);
					stringWriter.WriteLine("  Total processor time: {0}, User processor time: {1}, Priviledged processor time: {2}", 
                        thread.TotalProcessorTime, thread.UserProcessorTime, thread.PrivilegedProcessorTime);
					stringWriter.WriteLine("  Start address: 0x{0:X8}", thread.StartAddress.ToInt64());
				}
				stringWriter.WriteLine();

				processThreadInformation = stringWriter.ToString();
			}
            catch  { }

			return processThreadInformation;
        }
	}
}
