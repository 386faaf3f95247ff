/*
 * Makes a server collection usable with foreach. Every GetEnumerator route builds a new
 * JoobIteratorEnumerator over the stored collection, so each enumeration gets its own server
 * iterator. StartAtIndex or StartAtObject can record a start position beforehand, and that
 * position is applied to each new enumerator before it is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelroVel.Joob.Exceptions;

namespace SelroVel.Joob
{
    /// <summary>
    /// Describes the classes that implement the IEnumerable interface for the JADE Iterator class. This provides the support
    /// for C# Foreach enumeration.
    /// <para>The JADE Iterator, JoobIteratorEnumerator and JoobIteratorEnumerable classes are used to provide enumerators on
    /// maintenance classes that implement the &apos;getIterator...&apos; methods.</para>
    /// </summary>
    internal class JoobIteratorEnumerable<T> : IJoobEnumerable<T>, IJoobEnumerable where T : JoobObject
	{
        private IteratorStartParams _startParams;
        protected JoobObject _collection;

		public JoobIteratorEnumerable(JoobObject coll)
		{
			_collection = coll;
		}

		/// <summary>
		/// The start position stays stored after use, so every later enumerator starts at the same
		/// place; with no start position the enumerator is returned as created.
		/// </summary>
		protected virtual JoobIteratorEnumerator<T> CreateEnumerator()
		{
			JoobIteratorEnumerator<T> enumerator = new JoobIteratorEnumerator<T>(_collection);
            if (_startParams != null)
            {
                if (_startParams.Method == IteratorStartMethod.Index)
                {
                    // The index is passed through unchanged; PositionAtIndex adds 1, so
                    // StartAtIndex(0) reaches the server as startAtIndex with 1.
                    enumerator.PositionAtIndex(_startParams.Index);
                }
                else if (_startParams.Method == IteratorStartMethod.Object)
                {
                    enumerator.PositionAtObject(_startParams.Oid);
                }
            }
            return enumerator;
		}

        IJoobEnumerator<T> IJoobEnumerable<T>.GetEnumerator()
        {
            return this.CreateEnumerator();
        }

        /// <summary>
        /// Forwards to the public GetEnumerator, so all five interface routes end in
        /// CreateEnumerator.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IJoobEnumerator<T> GetEnumerator()
        {
            return this.CreateEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.CreateEnumerator();
        }

        IJoobEnumerator IJoobEnumerable.GetEnumerator()
        {
            return this.CreateEnumerator();
        }

        /// <summary>
        /// Each call replaces any earlier start position, so whichever of StartAtIndex and
        /// StartAtObject ran last wins.
        /// </summary>
        internal void StartAtIndex(long index)
        {
            _startParams = new IteratorStartParams(index);
        }

        internal void StartAtObject(ObjectId oid)
        {
            _startParams = new IteratorStartParams(oid);
        }

        /// <summary>
        /// Method records which constructor ran, and so which of Index or Oid CreateEnumerator
        /// reads.
        /// </summary>
        private class IteratorStartParams
        {
            internal IteratorStartParams(long index)
            {
                this.Index = index;
                this.Method = IteratorStartMethod.Index;
            }

            internal IteratorStartParams(ObjectId oid)
            {
                this.Oid = oid;
                this.Method = IteratorStartMethod.Object;
            }

            public SearchStrategy Strategy { get; set; }
            public long Index { get; set; }
            public ObjectId Oid { get; set;        }
            public IteratorStartMethod Method { get; private set; }
        }

        private enum IteratorStartMethod
        {
            Index,
            Object
        }


    }
}
