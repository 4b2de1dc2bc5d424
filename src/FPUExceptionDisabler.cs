namespace Agilent.TMFramework.InternalUtils.WinForms
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Provides a method to disable MFC floating point exceptions.  This
    /// is useful because there are two exceptions that only MFC code creates that will cause
    /// a hard crash of the application, and MFC exception handling swallows things that get 
    /// caught there.  Thus, if those floating point exceptions caught by MFC are not masked off
    /// the application will crash.
    /// </summary>
    public class FPUExceptionDisabler
    {
        /// <summary>
        /// Both arguments come from these two values. _control87 changes only the control-word bits
        /// selected by the mask and sets them from the new value.
        /// </summary>
        internal const uint _MCW_EM = 0x0008001F;
        internal const uint _EM_DISABLE_ALL = 0x0008001F;
        /// <summary>
        /// P/Invoke the _control87 FPU control routine.
        /// </summary>
        [DllImport("msvcr71.dll", CharSet=CharSet.Auto, EntryPoint="_control87")]
        internal static extern uint _control87(uint newValue, uint maskValue);

        /// <summary>
        /// Private so that the class is used only through its static method.
        /// </summary>
        private FPUExceptionDisabler()
        {
        }

        /// <summary>
        /// Calling this method disables all Floating point unit exceptions in MFC.  <b>Because
        /// more than one object can be calling this method and the method used when the
        /// effect will be undone is common to all of the instances MFC floating point
        /// exception masking, the author of your code must make a choice about how your
        /// code will call this method.</b>  Potentially  this method can be called on
        /// application startup to ensure that MFC floating point exceptions have been masked.
        /// </summary>
        public static void Disable()
        {
            // Affects only the calling thread's floating-point control word, so call it on the
            // thread that runs the native code. The return value is ignored, and nothing here
            // restores the earlier setting. Any later _control87 call on that thread can undo it.
            _control87(_EM_DISABLE_ALL, _MCW_EM);
        }
    }
}
