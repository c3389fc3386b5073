/*
 * Holds NOAH objects in a list and exposes a second, filtered view of that list for enumeration.
 * items is the full list that the indexer, Count, Add, Remove and Get work on, while filteredItems
 * is what GetEnumerator yields. Without a predicate, both fields refer to the same list, so
 * changes show at once. With a predicate set, filteredItems is a copy built by FindAll, and only
 * UpdateFilteredCollection refreshes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Privevex.Noah.Modules
{
    public abstract class NoahObjectCollection<T> : IEnumerable<T> where T : NoahObjectBase
    {
		#region Members

		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private Predicate<T> _filteredItemsPredicate;

		protected List<T> items;

		protected List<T> filteredItems;

		#endregion

		#region Constructors and Destructor

		protected NoahObjectCollection()
        {
            items = new List<T>();
            filteredItems = items;
        }

		#endregion

		#region Private Methods

		protected void UpdateFilteredCollection()
		{
			// Example: a predicate matching Id > 5 over items with Ids 3, 7 and 9 gives a new list
			// holding 7 and 9. Items added later stay out of it until this runs again.
			filteredItems = _filteredItemsPredicate == null ? items : items.FindAll(_filteredItemsPredicate);
		}

		#endregion

		/// <summary>
		/// Predicate when GetEnumerator is enumerated.
		/// </summary>
		protected internal Predicate<T> FilterPredicate
		{
			get
			{
				return _filteredItemsPredicate;
			}
			set
			{
				_filteredItemsPredicate = value;
				UpdateFilteredCollection();
			}
		}

		public virtual T this[int index]
		{
			get { return items[index]; }
            internal set { items[index] = value; }
		}
		
		protected internal virtual void Add(T item)
		{
			items.Add(item);
		}

		internal void Replace(T item)
		{
			// Matching is by ==, not by Id. When nothing matches, the virtual Add runs, so sorted
			// subclasses insert the item in order.
			int index = items.FindIndex(delegate(T noahObject) { return noahObject == item; });
            if (index >= 0)
            {
                items[index] = item;
            }
            else
            {
                Add(item);
            }
		}

		#region Remove

		protected internal virtual bool Remove(T item)
		{
			return items.Remove(item);
		}

		protected internal virtual void Remove(int id)
		{
			// An unknown id makes Get return null, and removing null from a list with no null
			// entries changes nothing.
			items.Remove(Get(id, false));
        }

        protected internal virtual void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }
		#endregion

		#region Get

		protected internal T Get(int id, bool searchInFilteredItemsOnly)
		{
			return searchInFilteredItemsOnly ? filteredItems.Find(delegate(T noahObject) { return noahObject.Id == id; }) : items.Find(delegate(T noahObject) { return noahObject.Id == id; });
		}
		#endregion

        public int Count
        {
            get { return items.Count; }
        }

        #region IEnumerable Members

        public virtual IEnumerator<T> GetEnumerator()
        {
            return filteredItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return filteredItems.GetEnumerator();
        }

        #endregion
    }
}
