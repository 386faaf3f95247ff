/*
 * BindingSource that raises ListChanged on the SynchronizationContext current at construction, so
 * changes made on another thread reach bound controls on the creating thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BrasaTec.Common.UI
{
    [Serializable()]
    public class SyncBindingSource : BindingSource
    {
        private readonly System.Threading.SynchronizationContext _syncContext;

        public SyncBindingSource()
        {
            _syncContext = System.Threading.SynchronizationContext.Current;
        }

        public SyncBindingSource(IContainer container) : base(container)
        {
            _syncContext = System.Threading.SynchronizationContext.Current;
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (_syncContext != null)
            {
                // Send blocks the caller until the handlers have run; with no captured context the
                // event is raised inline on the calling thread.
                _syncContext.Send(_ => base.OnListChanged(e), null);
            }
            else
            {
                base.OnListChanged(e);
            }
        }
    }
}
