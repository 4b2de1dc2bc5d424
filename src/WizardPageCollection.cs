using System;
using System.Collections;
using System.Windows.Forms;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
    /// <summary>
    /// Typed page list. Add, Insert and the indexer setter point each page's ParentWizard at this
    /// collection's ParentWizard. Remove leaves it unchanged, and changing ParentWizard later does
    /// not update pages already added.
    /// </summary>
    [Serializable]
    public class WizardPageCollection : CollectionBase
    {
        //---------------- private class WizardPageEnumerator -------------

        private class WizardPageEnumerator : IEnumerator
        {
            public WizardPageEnumerator(WizardPageCollection pages)
            {
                collection = pages;
                // collection is typed IEnumerable so this call reaches CollectionBase's enumerator.
                // Calling the hiding GetEnumerator below would create another wrapper and recurse
                // without end.
                baseEnumerator = collection.GetEnumerator();
            }

            public WizardPage Current
            {
                get
                {
                    return (WizardPage)baseEnumerator.Current;
                }
            }
            //
            // IEnumerator
            object IEnumerator.Current
            {
                get
                {
                    return baseEnumerator.Current;
                }
            }

            public bool MoveNext()
            {
                return baseEnumerator.MoveNext();
            }

            bool IEnumerator.MoveNext()
            {
                return baseEnumerator.MoveNext();
            }

            public void Reset()
            {
                baseEnumerator.Reset();
            }

            void IEnumerator.Reset()
            {
                baseEnumerator.Reset();
            }

            private IEnumerator baseEnumerator;
            private IEnumerable collection;
        }
        //-------------- private class WizardPageEnumerator

        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="WizardPageCollection"/>
        /// with the specified parent wizard.
        /// </summary>
        /// <param name="wizardParent"></param>
        public WizardPageCollection(Wizard wizardParent)
        {
            ParentWizard = wizardParent;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="WizardPageCollection"/> based
        /// on another <see cref="WizardPageCollection"/> and given a parent wizard.
        /// </summary>
        /// <param name="wizardParent">The new parent wizard to use.</param>
        /// <param name="collection">A <see cref="WizardPageCollection"/> from which the contents are copied</param>
        public WizardPageCollection(Wizard wizardParent, WizardPageCollection collection)
            : this(wizardParent)
        {
            // The same page objects are shared, not cloned; each now has wizardParent as its
            // parent.
            AddRange(collection);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="WizardPageCollection"/> based
        /// on another <see cref="WizardPage"/>[]  and given a parent wizard.
        /// </summary>
        /// <param name="wizardParent">The new parent wizard to use.</param>
        /// <param name="array">An array pages from which the contents are copied</param>
        public WizardPageCollection(Wizard wizardParent, WizardPage[] array)
            : this(wizardParent)
        {
            AddRange(array);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the Wizard that is the collection's parent.
        /// </summary>
        public Wizard ParentWizard
        {
            get
            {
                return m_wizardParent;
            }
            set
            {
                m_wizardParent = value;
            }
        }

        public WizardPage this[int index]
        {
            get
            {
                return ((WizardPage)(List[index]));
            }
            set
            {
                // CollectionBase validation throws ArgumentNullException on a null value before
                // the parent is set.
                List[index] = value;
                value.ParentWizard = ParentWizard;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds a <see cref="WizardPage"/> to the end of the collection.
        /// </summary>
        /// <param name="value">The <see cref="WizardPage"/> to be added
        /// to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        /// <remarks>
        /// The <i>parent</i> wizard of the added page is also set by this method.
        /// </remarks>
        public int Add(WizardPage value)
        {
            // The parent is set before the list add, so a null page throws NullReferenceException
            // here.
            value.ParentWizard = ParentWizard;
            return List.Add(value);
        }

        /// <summary>
        /// Copies the elements of an array to the end of the collection.
        /// </summary>
        /// <param name="value">An array of type <see cref="WizardPage"/></param>
        /// <remarks>
        /// The <i>parent</i> wizard of the added pages is also set by this method.
        /// </remarks>
        public void AddRange(WizardPage[] value)
        {
            for (int i = 0; (i < value.Length); i = (i + 1))
            {
                Add(value[i]);
            }
        }

        /// <summary>
        /// Copies the elements of a <see cref="WizardPageCollection"/>
        /// to the end of the collection.
        /// </summary>
        /// <param name="value">
        /// A <see cref="WizardPageCollection"/> containing the
        /// <see cref="WizardPage"/> elements to be added to
        /// the end of the collection.
        /// </param>
        /// <remarks>
        /// The <i>parent</i> wizard of the added pages is also set by this method.
        /// </remarks>
        public void AddRange(WizardPageCollection value)
        {
            // Count is read again on every pass, so value must not be this same collection.
            for (int i = 0; (i < value.Count); i = (i + 1))
            {
                Add(value[i]);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the collection contains the
        /// specified <see cref="WizardPage"/>.
        /// </summary>
        /// <param name="value">The <see cref="WizardPage"/> to locate.</param>
        /// <returns>True if the <see cref="WizardPage"/> is contained in the
        /// collection; otherwise, false.</returns>
        public bool Contains(WizardPage value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Copies the entire <see cref="WizardPageCollection"/> to a
        /// one-dimensional array of <see cref="WizardPage"/> objects,
        /// starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional array of <see cref="WizardPage"/>
        /// objects to copy the collection to.
        /// </param>
        /// <param name="index">
        /// The index in the destination <paramref name="array"/> at which copying begins.
        /// </param>
        public void CopyTo(WizardPage[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Gets the index in the collection of a specified <see cref="WizardPage"/>.
        /// </summary>
        /// <param name="value">The <see cref="WizardPage"/> whose index is retrieved.</param>
        /// <returns>The index in the collection where the specified
        /// <see cref="WizardPage"/> is located.</returns>
        public int IndexOf(WizardPage value)
        {
            // Returns -1 when the page is absent.
            return List.IndexOf(value);
        }

        /// <summary>
        /// Inserts a <see cref="WizardPage"/> into the collection at the
        /// specified index.
        /// </summary>
        /// <param name="index">The zero-based index where <paramref name="value"/> should be inserted</param>
        /// <param name="value">The <see cref="WizardPage"/> to be added.</param>
        /// <remarks>
        /// The <i>parent</i> wizard of the added page is also set by this method.
        /// </remarks>
        public void Insert(int index, WizardPage value)
        {
            List.Insert(index, value);
            value.ParentWizard = ParentWizard;
        }

        /// <summary>
        /// Hides the base method. foreach over a WizardPageCollection variable gets this
        /// enumerator, while calls through IEnumerable get CollectionBase's.
        /// </summary>
        public new IEnumerator GetEnumerator()
        {
            return new WizardPageEnumerator(this);
        }

        public void Remove(WizardPage value)
        {
            // CollectionBase throws ArgumentException when the page is not in the list.
            List.Remove(value);
        }
        #endregion Methods

        private Wizard m_wizardParent = null;
    }
}
