using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Array-backed list. Only the first size entries are valid, and the indexer does not check
	/// against size.
	/// </summary>
	public class GameBetterList<T>
	{
		public int size = 0; //Number of items in use
		public T[] buffer = null; //Array.

		[System.Diagnostics.DebuggerHidden]
		public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

		/// <summary>
		/// Keeps the buffer and its old references; only size is reset.
		/// </summary>
		public void Clear () { size = 0; }

		/// <summary>
		/// Add an item to the end of the list, reallocating the buffer if necessary.
		/// </summary>

		public void Add (T item)
		{
			if (buffer == null || size == buffer.Length) AllocateMore();
			buffer[size++] = item;
		}

		/// <summary>
		/// Grow the buffer so that more entries fit.
		/// </summary>
		
		void AllocateMore ()
		{
			// Doubles the capacity with a minimum of 32: null or 0 becomes 32, and 32 becomes 64.
			T[] newList = (buffer != null) ? new T[Mathf.Max(buffer.Length << 1, 32)] : new T[32];
			if (buffer != null && size > 0) buffer.CopyTo(newList, 0);
			buffer = newList;
		}
	}
}
