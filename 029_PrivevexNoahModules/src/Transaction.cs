using System;
using System.Collections.ObjectModel;
using System.Linq;
using Privevex.Noah.Common;

namespace Privevex.Noah.Modules
{
	/*
	 * The following lines have been taken from Microsoft MSDN.
	 * http://support.microsoft.com/default.aspx?scid=kb;en-us;319068
	 *  
	 *  A method call is not inlined if one or more of the following conditions is true:
	 *	
	 *	The method is too large.
	 *	
	 *	A virtual call, that is, the callee cannot be determined at compile time.
	 *	
	 *	You call a method by using a function pointer.
	 *	
	 *	The method does not have a visible function scope.
	 *	
	 *	The method is marked as noinline.
	 *	
	 *	The method has an array of structures.
	 *	
	 *	Note The JIT compiler may ignore the inlining hardcoded rules and may not respect the noinline keyword.
	 *  
	 */
	internal class Transaction : ITransaction, IComparable<Transaction>
	{
		/// <summary>
		/// Members are marked NoInlining so each call runs as a real call into this type rather
		/// than being folded into the caller; per the note above, the JIT may still ignore this.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Transaction() { }

		#region ITransaction Members
		/// <summary>
		/// Always returns 0 whatever is passed, including null; the item is not kept, so GetItems
		/// does not see it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int AttachActionItem(object actionItem) { return 0; }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public object AttachFileItem(string pathAndFilename) { return null; }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ChangeState(StateType state) { }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RemoveItem(object actionItem) { }

		/// <summary>
		/// Returns null rather than an empty collection, so callers must check before enumerating.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ReadOnlyCollection<object> GetItems() { return null; }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void AttachStatusUpdate(object statusUpdate) { }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public object GetAction() { return null; }

		/// <summary>
		/// Always null, so CreateStatusUpdate receives null here if a caller passes this result on.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public object CreateProductOrder(string description) { return null; }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public object CreateStatusUpdate(object productOrder, StatusUpdateType statusUpdate, string description) { return null; }
		#endregion

		#region attributes
		/// <summary>
		/// The setter discards the value; reading it back always gives null.
		/// </summary>
		public object ConnectionInfo
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return null; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}

		/// <summary>
		/// Every instance reports Id 0, so the Id cannot tell two instances apart.
		/// </summary>
		public int Id
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 0; }
		}

		/// <summary>
		/// Always true, so callers that branch on a bound transaction never take that path with
		/// this type.
		/// </summary>
		public bool IsUnBoundTransaction
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return true; }
		}

		/// <summary>
		/// ChangeState stores nothing, so this always reads the enum default, even right after a
		/// change.
		/// </summary>
		public StateType State
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return default(StateType); }
		}

		public TransactionOrderType TransactionOrderType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return default(TransactionOrderType); }
		}

		public UserType UserType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return default(UserType); }
		}
		#endregion attributes

		#region IComparable<Transaction> Members

		/// <summary>
		/// Every instance compares equal to every other, so sorting a list of transactions leaves
		/// their relative order to the sort algorithm.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int CompareTo(Transaction other) { return 0; }

		#endregion

	}
}
