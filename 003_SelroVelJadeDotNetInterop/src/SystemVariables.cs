/*
 * Holds an immutable snapshot of the eight object ids that JoobContextExtn.GetSystemVariables
 * fetches in one GetExecInstances call and passes to the internal constructor. The struct only
 * stores and compares these ids; turning one into a live object is left to the caller. Equality
 * covers all eight ids. The object override and the == and != operators all route through the
 * typed Equals.
 */
using System;
using SelroVel.Joob.Client;

namespace SelroVel.Jade.DotNetInterop
{
    public struct SystemVariables
    {
        /// <summary>
        /// Each field is set once in the constructor. A default(SystemVariables) leaves all eight
        /// at ObjectId's default value.
        /// </summary>
        private readonly SelroVel.Joob.ObjectId _global;
        private readonly SelroVel.Joob.ObjectId _app;
        private readonly SelroVel.Joob.ObjectId _rootschema;
        private readonly SelroVel.Joob.ObjectId _currentschema;
        private readonly SelroVel.Joob.ObjectId _system;
        private readonly SelroVel.Joob.ObjectId _node;
        private readonly SelroVel.Joob.ObjectId _process;
        private readonly SelroVel.Joob.ObjectId _session;

        /// <summary>
        /// Internal, so outside code gets instances only from GetSystemVariables or as a default.
        /// The parameter order must match the order in which GetSystemVariables passes the ids,
        /// because all eight share one type and a swap would still compile.
        /// </summary>
        internal SystemVariables(
            SelroVel.Joob.ObjectId global,
            SelroVel.Joob.ObjectId app,
            SelroVel.Joob.ObjectId rootschema,
            SelroVel.Joob.ObjectId currentschema,
            SelroVel.Joob.ObjectId system,
            SelroVel.Joob.ObjectId node,
            SelroVel.Joob.ObjectId process,
            SelroVel.Joob.ObjectId session
            )
        {
            _global = global;
            _app = app;
            _rootschema = rootschema;
            _currentschema = currentschema;
            _system = system;
            _node = node;
            _process = process;
            _session = session;
        }

        public SelroVel.Joob.ObjectId Global { get { return _global; } }
        public SelroVel.Joob.ObjectId App { get { return _app; } }
        public SelroVel.Joob.ObjectId Rootschema { get { return _rootschema; } }
        public SelroVel.Joob.ObjectId Currentschema { get { return _currentschema; } }
        public SelroVel.Joob.ObjectId System { get { return _system; } }
        public SelroVel.Joob.ObjectId Node { get { return _node; } }
        public SelroVel.Joob.ObjectId Process { get { return _process; } }
        public SelroVel.Joob.ObjectId Session { get { return _session; } }

        /// <summary>
        /// Combines the eight hashes with XOR, which ignores order and cancels equal terms. For
        /// example, if Global and App held the same id, their hashes would cancel and add nothing.
        /// </summary>
        public override int GetHashCode()
        {
            return
                _global.GetHashCode() ^
                _app.GetHashCode() ^
                _rootschema.GetHashCode() ^
                _currentschema.GetHashCode() ^
                _system.GetHashCode() ^
                _node.GetHashCode() ^
                _process.GetHashCode() ^
                _session.GetHashCode()
                ;
        }

        /// <summary>
        /// A null or an object of any other type fails the is test and returns false. A boxed
        /// SystemVariables is unboxed and compared with the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is SystemVariables)) { return false; }

            return this.Equals((SystemVariables)obj);
        }

        /// <summary>
        /// Compares field by field with ObjectId's != operator and returns false at the first
        /// mismatch, so two values are equal only when all eight ids match.
        /// </summary>
        public bool Equals(SystemVariables obj)
        {
            if (_global != obj._global) { return false; }
            if (_app != obj._app) { return false; }
            if (_rootschema != obj._rootschema) { return false; }
            if (_currentschema != obj._currentschema) { return false; }
            if (_system != obj._system) { return false; }
            if (_node != obj._node) { return false; }
            if (_process != obj._process) { return false; }
            if (_session != obj._session) { return false; }

            return true;
        }

        /// <summary>
        /// Both operators receive copies of the struct and defer to Equals, so they always agree
        /// with it.
        /// </summary>
        public static bool operator ==(SystemVariables left, SystemVariables right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SystemVariables left, SystemVariables right)
        {
            return !left.Equals(right);
        }
    }
}
