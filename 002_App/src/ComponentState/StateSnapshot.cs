/*
 * Holds eight untyped object references on top of an XML configuration base, and copies them
 * between instances. The copy constructor and CopyFrom assign the fields by reference, so a copy
 * shares the same referenced objects. Each constructor runs the static runtime bootstrap before
 * any field is set.
 */
using System;

namespace ComponentState
{
    internal class StateSnapshot : App.Configuration3.XmlConfigBase
    {
        internal StateSnapshot(Logging.ILogger e, App.Output.ILicenceInfo l)
            : base(e, l)
        {
            InitializeRuntime();
        }

        internal StateSnapshot(Logging.ILogger e, StateSnapshot l, App.Output.ILicenceInfo o)
            : base(e, o)
        {
            // The bootstrap runs before the field copy, in the same order as the plain
            // constructor.
            InitializeRuntime();
            this.Handler = l.Handler;
            this.Parent = l.Parent;
            this.Context3 = l.Context3;
            this.Target = l.Target;
            this.Source = l.Source;
            this.Owner = l.Owner;
            this.Buffer = l.Buffer;
            this.Cache = l.Cache;
        }

        /// <summary>
        /// Overwrites all eight fields on an existing instance with the same assignments as the
        /// copy constructor; a null e throws NullReferenceException on the first read.
        /// </summary>
        internal void CopyFrom(StateSnapshot e)
        {
            this.Handler = e.Handler;
            this.Parent = e.Parent;
            this.Context3 = e.Context3;
            this.Target = e.Target;
            this.Source = e.Source;
            this.Owner = e.Owner;
            this.Buffer = e.Buffer;
            this.Cache = e.Cache;
        }

        /// <summary>
        /// Called once per construction, so the bootstrap runs again for every new instance.
        /// </summary>
        internal static void InitializeRuntime()
        {
            Startup.AppBootstrap.Initialize();
        }

        public object Handler;

        public object Parent;

        public object Context3;

        public object Target;

        public object Source;

        public object Owner;

        public object Buffer;

        public object Cache;
    }
}
