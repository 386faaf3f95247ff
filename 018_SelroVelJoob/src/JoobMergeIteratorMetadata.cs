/*
 * Holds the handles for the MergeIterator class in RootSchema that JoobMergeIterator uses. The
 * constructor binds metaClass to the connection, then InitializeProperties checks the
 * ignoreDuplicates Boolean property and the five start and key methods against it.
 */
using SelroVel.Joob.Client;
using SelroVel.Joob.Internals;
using System;

namespace SelroVel.Joob
{
    /// <summary>
    /// Metadata class for <see cref="JoobMergeIterator{TKey, TValue}"/>.
    /// </summary>
    public class JoobMergeIteratorMetadata : IDomainMetadata {
        #region Class-Level Members
        internal ClassMetadata metaClass;

        internal PropertyMetadata ignoreDuplicates;
        internal MethodMetadata startKeyGeq;
        internal MethodMetadata startKeyGtr;
        internal MethodMetadata startKeyLeq;
        internal MethodMetadata startKeyLss;
        internal MethodMetadata getCurrentKeys;
        #endregion
        #region Methods
        /// <summary>
        /// Leaves every field null; only the connection constructor fills them.
        /// </summary>
        private JoobMergeIteratorMetadata() { }
        /// <summary>
        /// Initializes a new JadeMergeIterator class metadata object for the supplied connection.
        /// </summary>
        /// <param name="connection">The <see cref="JoobConnection"/> for which the metadata is required.</param>
        public JoobMergeIteratorMetadata(IJoobConnection connection) {
			this.metaClass = new ClassMetadata(connection, typeof(JoobMergeIterator<,>), "MergeIterator", "RootSchema");
            // Must run after metaClass is assigned, since every check below is made through it.
            this.InitializeProperties();
        }

        private void InitializeProperties() {
			this.ignoreDuplicates = this.metaClass.CheckProperty("ignoreDuplicates", typeof(Boolean));
            // startKeyGeq, startKeyGtr, startKeyLeq and startKeyLss are the four methods
            // PositionAtKey chooses between by search strategy.
            this.startKeyGeq = this.metaClass.CheckMethod(metaClass, "startKeyGeq");
            this.startKeyGtr = this.metaClass.CheckMethod(metaClass, "startKeyGtr");
            this.startKeyLeq = this.metaClass.CheckMethod(metaClass, "startKeyLeq");
            this.startKeyLss = this.metaClass.CheckMethod(metaClass, "startKeyLss");
            this.getCurrentKeys = this.metaClass.CheckMethod(metaClass, "getCurrentKeys");
        }
        #endregion
    }
}
