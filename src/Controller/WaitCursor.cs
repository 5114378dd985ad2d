using System;
using System.Windows.Forms;

namespace Dial.PlugIns.Standard.Offline.Controller
{
    /// <summary>
    /// Shows the wait cursor until disposed, then restores the previous cursor.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor = Cursor.Current;

        public WaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previousCursor;
        }
    }
}
