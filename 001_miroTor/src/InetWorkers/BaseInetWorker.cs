/*
 * Base for background workers that keeps three callback lists: start, pre and post hooks.
 * Subclasses fire each stage by calling its runner, which invokes that list in registration order
 * between a logged start code and a logged end code. Callbacks run on whatever thread calls the
 * runner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security;

using InetAccess;

namespace InetWorkers
{
    class BaseInetWorker
    {

        #region @ Delegate @
        public delegate void Callback();
        #endregion


        internal object syncRoot;

        List<Callback> preHooks;
        List<Callback> postHooks;
        List<Callback> startHooks;

        internal BaseInetWorker()
        {
            preHooks = new List<Callback>();
            postHooks = new List<Callback>();
            startHooks = new List<Callback>();

            syncRoot = new object();
        }




        /// <summary>
        /// Hooks are never removed and duplicates are kept, so adding the same callback twice runs
        /// it twice per stage.
        /// </summary>
        internal void AddStartHook(Callback e)
        {this.startHooks.Add(e);}
        internal void AddPreHook(Callback e)
        {this.preHooks.Add(e);}
        internal void AddPostHook(Callback e)
        {this.postHooks.Add(e);}

        
        internal void RunPreHooks()
        {
            // Each stage logs its own code pair (2610/2611 here, 2620/2621 for post, 2630/2631 for
            // start), so the stages can be told apart in the log.
            Launcher.Startup2.LogEventCode(2610, "SD0_" + zalveroCrypto.zalveroCrypto.Instance().Decrypt(2607));
            // A hook that throws stops the remaining hooks and the closing log entry, and the
            // exception reaches the caller.
            for (int i = 0; i < preHooks.Count; i++)
            { preHooks[i](); }
            Launcher.Startup2.LogEventCode(2611, "ED0_" + zalveroCrypto.zalveroCrypto.Instance().Decrypt(2608));
        }
        internal void RunPostHooks()
        {
            Launcher.Startup2.LogEventCode(2620, "SD1_" + zalveroCrypto.zalveroCrypto.Instance().Decrypt(2607));
            for (int i = 0; i < postHooks.Count; i++)
            { postHooks[i](); }
            Launcher.Startup2.LogEventCode(2621, "ED1_" + zalveroCrypto.zalveroCrypto.Instance().Decrypt(2608));
        }

        /// <summary>
        /// Protected, unlike the other two runners, so only subclasses can fire the start stage.
        /// </summary>
        protected void RunStartHooks()
        {
            Launcher.Startup2.LogEventCode(2630, "SD2_" + zalveroCrypto.zalveroCrypto.Instance().Decrypt(2607));
            for (int i = 0; i < startHooks.Count; i++)
            { startHooks[i](); }
            Launcher.Startup2.LogEventCode(2631, "ED2_" + zalveroCrypto.zalveroCrypto.Instance().Decrypt(2608));
        }
    }
}
