/*
 * Keeps native copies of strings alive for as long as a marshal_context lives. Each node owns one
 * native buffer and frees it on Dispose or, failing that, from its finalizer. When the context
 * itself is disposed, it disposes each IDisposable in its clean-up list.
 */
using System.Runtime.ExceptionServices;

namespace msclr.interop
{
    internal class context_node_base
    {
        public context_node_base() {}
        public static bool _Needs_Context = true;
    }

    internal class ansi_string_context_node : context_node_base, System.IDisposable
    {
        /// <summary>
        /// Freed through Native.DeleteArray, so it must be null (which DeleteArray ignores) or
        /// point 8 bytes past a block header made by Native.New.
        /// </summary>
        private unsafe sbyte* _ptr;

        ~ansi_string_context_node()
        {
            Dispose(false);
        }

        private unsafe void _SAFE_DELETE_ARR()
        {
            Native.DeleteArray(_ptr);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                Native.DeleteArray(_ptr);
            }
            else
            {
                _SAFE_DELETE_ARR();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing the finalizer after an explicit Dispose keeps Dispose(false) from
            // freeing the same buffer a second time.
            System.GC.SuppressFinalize(this);
        }
    }

    internal class wide_string_context_node : context_node_base, System.IDisposable
    {
        private System.IntPtr _ip;

        public unsafe wide_string_context_node(char** _to_object, string _from_object)
        {
            // StringToHGlobalUni copies the text as UTF-16 with a terminating null. The caller
            // gets that pointer through _to_object, but the node keeps ownership and frees it on
            // Dispose.
            System.IntPtr _new_ip = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(_from_object);
            this._ip = _new_ip;
            *_to_object = (char*)_new_ip.ToPointer();
        }

        ~wide_string_context_node()
        {
            Dispose(false);
        }

        private void _SAFE_DELETE()
        {
            // StringToHGlobalUni returns a zero handle for a null string, so there is nothing to
            // free then.
            if (this._ip != System.IntPtr.Zero)
                System.Runtime.InteropServices.Marshal.FreeHGlobal(this._ip);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            this._SAFE_DELETE();
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    internal class marshal_context : System.IDisposable
    {
        /// <summary>
        /// Entries are disposed in insertion order; entries that are not IDisposable are skipped.
        /// </summary>
        internal readonly System.Collections.Generic.LinkedList<object> _clean_up_list = new System.Collections.Generic.LinkedList<object>();

        public marshal_context()
        {
        }

        private void _DELETE()
        {
            System.Collections.Generic.LinkedList<object>.Enumerator enumerator = this._clean_up_list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                System.IDisposable it = enumerator.Current as System.IDisposable;
                if (it != null)
                {
                    it.Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose walks the list; Dispose(false) does nothing.
            if (disposing)
            {
                this._DELETE();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
