/*
 * Turns a reply string of key=value pairs joined by '&' into the screen to show and, for act= or
 * wwz=, into the activation request that follows. ApplyResponse sets CurrentView on this instance.
 * The act= and wwz= branches write Entries, Kind and Mode on the state returned by
 * Startup2.GetAppState().GetActivationState(). An act= value is parsed into ProductNode entries,
 * each named through a RegistryAppReader, and a wwz= value is passed to the product manager's
 * network service. Pairs are handled left to right, so a later pair overrides the view an earlier
 * one chose: "act=set|1-2-3&nts=PUpdates" ends on VwProductUpdates.
 */
using System;
using System.Collections.Generic;
using Licensing;
using ProductTree;
using RegistryScanner;
using Reports;
using Launcher;
using View = miroTor.ViewBase.View;

namespace Activation
{
    internal partial class ActivationState
    {
        /// <summary>
        /// The kinds act= sets, under the names the web wizard reads them by: a trial or freeware
        /// request is a new order, a set of products with serial numbers a top-up.
        /// </summary>
        internal enum LicenceKind { Single, TstWebAct, Freeware, Network, Buy = TstWebAct, NewOrder = Freeware, TopUp = Single }
        /// <summary>
        /// act= starts the portal's command (FirstPhase, PortalCommand to the web wizard); wwz=
        /// the setup activation (TestWebActivation, Setup to its view).
        /// </summary>
        internal enum ActivationMode { Initial, FirstPhase, TestWebActivation, ReturnResult, StartService, Upgrade, Transfer, Pro, Internal, Offline, Server, WebBased, Embedded, License, Setup = TestWebActivation, PortalCommand = FirstPhase }
        internal enum DisplayState { Offline, LicenseManager, WEB_ACT_NONE, WEB_ACT_OPEN_BACKUP_FILE, WEB_ACT_CREATE_HISTORIC_BACKUP }
        internal enum UpdateMode { Undefined, Disabled }

        /// <summary>
        /// Null until an act= value parses without error, and set back to null when one fails;
        /// after a success it holds one node per three-part token, possibly none, as for "act=frw".
        /// </summary>
        public List<ProductNode> Entries;
        public LicenceKind Kind;
        public ActivationMode Mode;
        public DisplayState Display;
        public UpdateMode Update;

        public View CurrentView;

        /// <summary>
        /// Starts on the Logo view with kind Single and mode Initial, the same kind and mode that a
        /// failed act= parse restores.
        /// </summary>
        public ActivationState()
        {
            Kind = LicenceKind.Single;
            Mode = ActivationMode.Initial;
            Display = DisplayState.Offline;
            Entries = null;
            CurrentView = View.Logo;
            Update = UpdateMode.Undefined;
        }

        internal void ApplyResponse(string _String)
        {
            // Created on each call only to name act= entries by their Year value.
            IReportProvider _P = new RegistryAppReader(Startup2.GetLogger());
            // Default view when no pair picks another, which includes an act= value that fails to
            // parse.
            this.CurrentView = View.VwProductLicences;
            // A pair without '=' yields one part and is skipped; a value that itself holds '=' is
            // cut there, since only the second part is read ("a=b=c" gives "b").
            string[] _Buff = _String.Split(['&']);
            for (int i = 0; i < _Buff.Length; i++)
            {
                string[] _Buff2 = _Buff[i].Split(['=']);
                if (_Buff2.Length >= 2)
                {
                    // Keys are compared case-sensitively; an nts value not listed below leaves the
                    // view as it was.
                    if (_Buff2[0].Equals("nts"))
                    {
                        if (_Buff2[1].Equals("Selection"))
                        {
                            this.CurrentView = View.SelectDialog;
                        }
                        else if (_Buff2[1].Equals("ActivationWizard"))
                        {
                            this.CurrentView = View.VwProdActiv_WebWizard;
                        }
                        else if (_Buff2[1].Equals("PLicenses"))
                        {
                            this.CurrentView = View.VwProductLicences;
                        }
                        else if (_Buff2[1].Equals("PUpdates"))
                        {
                            this.CurrentView = View.VwProductUpdates;
                        }
                        else if (_Buff2[1].Equals("Administrator"))
                        {
                            this.CurrentView = View.VwAdmin;
                        }
                        else if (_Buff2[1].Equals("NetworkAccess"))
                        {
                            this.CurrentView = View.VwAdminNetworkAccessOptions;
                        }
                    }
                    else if (_Buff2[0].Equals("act"))
                    {
                        bool _Err = false;
                        // A fresh list replaces any earlier entries before parsing, and Mode is
                        // set to FirstPhase now and put back to Initial if parsing fails.
                        Startup2.GetAppState().GetActivationState().Entries = new List<ProductNode>();
                        Startup2.GetAppState().GetActivationState().Mode = ActivationMode.FirstPhase;
                        try
                        {
                            // The first '|'-token names the kind, and each further token is a
                            // Year-Month-Day triple. Example: "set|12-1-0|" gives kind Single and
                            // one entry with Year 12, Month 1, Day 0; the empty token after the
                            // last '|' is accepted.
                            string[] _Buff3 = _Buff2[1].Split(['|']);
                            // Stops at the first error, so nothing after an unknown kind token is
                            // read.
                            for (int j = 0; j < _Buff3.Length && !_Err; j++)
                            {
                                if (j == 0)
                                {
                                    // Only the kind token is matched case-insensitively, so "TST"
                                    // is accepted too.
                                    if (_Buff3[j].ToLower().Equals("set"))
                                    {
                                        Startup2.GetAppState().GetActivationState().Kind = LicenceKind.Single;
                                    }
                                    else if (_Buff3[j].ToLower().Equals("tst"))
                                    {
                                        Startup2.GetAppState().GetActivationState().Kind = LicenceKind.TstWebAct;
                                    }
                                    else if (_Buff3[j].ToLower().Equals("frw"))
                                    {
                                        Startup2.GetAppState().GetActivationState().Kind = LicenceKind.Freeware;
                                    }
                                    else
                                    {
                                        _Err = true;
                                    }
                                }
                                else
                                {
                                    // RemoveEmptyEntries also absorbs doubled dashes: "2021--3-1"
                                    // still yields three parts.
                                    string[] _Buff4 = _Buff3[j].Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (_Buff4.Length == 3)
                                    {
                                        ProductNode _Comp = new ProductNode();
                                        _Comp.Year = int.Parse(_Buff4[0]);
                                        _Comp.Month = int.Parse(_Buff4[1]);
                                        _Comp.Day = int.Parse(_Buff4[2]);
                                        switch (Startup2.GetAppState().GetActivationState().Kind)
                                        {
                                            case LicenceKind.TstWebAct:
                                                _Comp.Kind = LicenseType.GetEnterprise();
                                                break;
                                            case LicenceKind.Freeware:
                                                _Comp.Kind = LicenseType.Freeware;
                                                break;
                                            default:
                                                _Comp.Kind = LicenseType.Single;
                                                break;
                                        }

                                        // The entry is added even when Year is 0, but that sets
                                        // the error, and the whole list is then cleared below.
                                        _Comp.m_Name = _P.GetReportTitle(_Comp.Year);
                                        _Err = (_Comp.Year == 0);
                                        Startup2.GetAppState().GetActivationState().Entries.Add(_Comp);
                                    }
                                    else
                                    {
                                        // A token with no non-empty parts, such as "" or "--", is
                                        // skipped; any other count of parts is an error.
                                        _Err = !(_Buff4.Length == 0);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A non-numeric part makes int.Parse throw, and that is handled like
                            // any other parse error.
                            _Err = true;
                        }

                        // On error, kind, mode and entries go back to their constructor values,
                        // while CurrentView keeps whatever it already held.
                        if (_Err)
                        {
                            Startup2.GetAppState().GetActivationState().Entries = null;
                            Startup2.GetAppState().GetActivationState().Kind = LicenceKind.Single;
                            Startup2.GetAppState().GetActivationState().Mode = ActivationMode.Initial;
                        }
                        else
                        {
                            // A set request leads to the selection dialog, and tst or frw go to
                            // the web activation view. Example: "act=tst|2021-3-1" gives one entry
                            // typed by LicenseType.GetEnterprise() and the view VwProdActiv_Web.
                            if (Startup2.GetAppState().GetActivationState().Kind == LicenceKind.Single)
                            {
                                this.CurrentView = View.SelectDialog;
                            }
                            else
                            {
                                this.CurrentView = View.VwProdActiv_Web;
                            }
                        }
                    }
                    else if (_Buff2[0].Equals("wwz"))
                    {
                        // The value goes to TryLoad unchecked, and the view and mode are already
                        // set before that call.
                        this.CurrentView = View.VwSetupActivation;
                        Startup2.GetAppState().GetActivationState().Mode = ActivationMode.TestWebActivation;
                        Startup2.GetProductManager().GetNetworkService().TryLoad(_Buff2[1]);
                    }
                }
            }
        }
    }
}
