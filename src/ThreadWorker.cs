using System;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
    /// <summary>
    /// A class with which you run a thread.
    /// Keeps track of exceptions that happen in the thread and provides
    /// a cancel mechanism as well.
    /// </summary>
    /// <example>
    /// class MyWork : ThreadWorker
    /// {
    ///     public override void PerformWork()
    ///     {
    ///         // do some work ...
    ///         // check Cancelled property to determine if we need to abort
    ///         // store exceptions in m_exception;
    ///         
    ///     }
    /// }
    /// 
    /// class UseMyWork
    /// {
    ///     void DoMyWork()
    ///     {
    ///         MyWork work = new MyWork();
    ///         Thread t = new Thread(work.ThreadProc);
    ///         
    ///         t.Start();
    ///         // do other work ...
    ///    
    ///         work.Cancel();
    ///         t.Join();
    ///         // work thread is now canceled.
    ///         // Could check for Exceptions if we wish. Or do cleanup, etc...  
    ///     }    
    /// }
    /// </example>
    public abstract class ThreadWorker
    {
        /// <summary>
        /// Protected so that subclasses can record their own exception and state.
        /// </summary>
        protected Exception m_exception;
        protected System.Threading.Thread m_workerThread;
        /// <summary>
        /// True only after PerformWork returns normally. It stays false after an exception or an
        /// abort.
        /// </summary>
        protected bool m_isComplete;
        protected bool m_cancelled;
        protected bool m_aborted;

        /// <summary>
        /// Perform some actions. Should check Cancelled flag regularly,
        /// but this is handled by the caller.
        /// </summary>
        public abstract void PerformWork();

        /// <summary>
        /// Return the work thread.
        /// </summary>
        public virtual System.Threading.Thread WorkerThread
        {get {return m_workerThread;}}

        /// <summary>
        /// The exception that may have occurred while executing the work thread.
        /// </summary>
        public virtual Exception Exception
        {get { return m_exception; }}

        /// <summary>
        /// Returns true iff the thread's work is done.
        /// </summary>
        public virtual bool IsComplete
        {get { return m_isComplete; } }

        /// <summary>
        /// Indicates if user wanted to cancel the worker,
        /// but either the attempt has not gone through yet or has but the
        /// thread hasn't acknowledged the request yet.
        /// </summary>
        public virtual bool Cancelled
        {get {return m_cancelled;}
         // Setting the flag aborts no running thread. Cancel returns early once it is true, so
         // setting it to true beforehand stops Cancel from aborting the thread; a thread not yet
         // started aborts itself when it finds the flag set.
         set {m_cancelled = value;}}
         
        /// <summary>
        /// Is it true iff the thread was aborted.
        /// </summary>
        public virtual bool Aborted
        {get {return m_aborted;}}

        /// <summary>
        /// Cancel (abort) the thread.
        /// </summary>
        public virtual void Cancel()
        {
            // A second Cancel does nothing. Before ThreadProc has recorded its thread, Cancel only
            // sets the flag, and ThreadProc aborts itself when it finds the flag set.
            if (m_cancelled)
               return;

            m_cancelled = true;

            // Locks against ThreadProc clearing the field in its finally block, and the field is
            // checked again inside the lock.
            lock (this)
            {            
               if (m_workerThread != null)
                  m_workerThread.Abort();
            }
        }
        
        /// <summary>
        /// Invoke this method in order to get the work done in the thread.
        /// </summary>
        public virtual void ThreadProc()
        {
            // The thread is recorded under the lock so that Cancel can find it to abort.
            lock (this)
            {
                m_workerThread = System.Threading.Thread.CurrentThread;
            }
            
            // Exceptions from PerformWork are stored, not rethrown. Callers read Exception after
            // Join.
            try
            {
                // Reset on every run. m_exception and m_aborted are not reset, so a reused
                // instance keeps values from earlier runs.
                m_isComplete = false;
                if (m_cancelled)
                    System.Threading.Thread.CurrentThread.Abort();
                PerformWork();
                m_isComplete = true;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // The runtime raises ThreadAbortException again at the end of this catch, so the
                // thread still ends, but only after the finally block runs.
                m_aborted = true;
             
            }
            catch (Exception e)
            {
                // store the exception that was thrown by the work
                m_exception = e;
            }
            finally
            {
                lock (this)
                {
                    // Cleared so that a later Cancel finds no thread to abort.
                    m_workerThread = null;
                }
            }
        }
    }//end of class ThreadWorker
}//end of namespace
