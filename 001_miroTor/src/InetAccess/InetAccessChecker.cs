/*
 * Tracks whether the licence web service can be reached. StartCheck sets the state to Checking and
 * runs the pre-hooks on the caller's thread, then starts a new thread. That thread sends one
 * licence request, sets Available or NotAvailable, and then runs the post-hooks and the completion
 * callback. UI controls read the shared state field through GetState and GetStateText.
 */
using System;
using System.Management;
using System.Threading;
using System.Xml;

using InetWorkers;
using LicenceXml;

namespace InetAccess
{
    partial class InetAccessChecker : BaseInetWorker
    {
        /// <summary>
        /// The constructor, StartCheck and RunCheck use only NotChecked, Checking, Available and
        /// NotAvailable, and GetStateText has text for just those four.
        /// </summary>
        internal enum AccessState { Unknown, NotChecked, Checking, Online, Offline, Available, NotAvailable, Failed, Finished, Idle, NotConfigured }

        AccessState state;

        internal AccessState GetState()
        {
            return state;
        }

        internal void SetState(AccessState value)
        {
            state = value;
        }

        internal InetAccessChecker()
        {
            state = AccessState.NotChecked;
        }

        internal String GetStateText()
        {
            String rslt = "";
            // Any other state, such as Online or Failed, matches no case and yields the empty
            // string.
            switch (state)
            {
                case AccessState.NotChecked:
                    rslt = miroTor.Properties.Resources.StateInetAccessText_NotChecked;
                    break;
                case AccessState.NotAvailable:
                    rslt = miroTor.Properties.Resources.StateInetAccessText_NotAvailable;
                    break;
                case AccessState.Available:
                    rslt = miroTor.Properties.Resources.StateInetAccessText_Available;
                    break;
                case AccessState.Checking:
                    rslt = miroTor.Properties.Resources.StateInetAccessText_Run;
                    break;
            }
            return rslt;
        }

        #region @ 외부 호출 개방 함수 @

        /// <summary>
        /// e runs synchronously after the pre-hooks, before the worker starts; o goes to the worker
        /// thread and runs after the post-hooks; either may be null. Calling again while a check
        /// runs starts a second thread that writes the same state field.
        /// </summary>
        internal void StartCheck(
            Callback e, Callback o)
        {
            // Set before the pre-hooks, so any hook that reads GetState already sees Checking.
            state = AccessState.Checking;
            RunPreHooks(); //INET체크 시작 이벤트를 발행함.
            if (e != null) e();
            Thread tth = new Thread(new ParameterizedThreadStart(RunCheck));
            tth.Name = "thread_inet_access_controll_release";
            tth.Start(o);
        }

        #endregion


        #region @ INET환경 체크 쓰레드 함수 @

        internal void RunCheck(object e)
        {
            try
            {
                LicenceXmlBuilder tm = new LicenceXmlBuilder(null);
                XmlDocument xmlDoc = tm.CreateLicenceRequest(LicensingCore.LicenseSettings.FctReqWebTS);
                XmlDocument xrslt = Launcher.Startup2.GetSoapClient().Call(xmlDoc);
                // Reached only if building and sending the request did not throw, so observers see
                // Checking for the whole round trip.
                state = AccessState.Available;
            }
            catch (Exception)
            {
                // Any exception, from building the request as well as from the call, ends in
                // NotAvailable.
                state = AccessState.NotAvailable;
            }

            //INET체크 종료 이벤트를 발행함.
            RunPostHooks();
            // Post-hooks and o run on this worker thread, not the caller's, so UI listeners must
            // marshal to their own thread; o runs last and sees the final state.
            if (e != null) ((Callback)e)();
        }

        #endregion
    }
}
