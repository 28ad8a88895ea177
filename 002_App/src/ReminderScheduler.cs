using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using DateTimeParsing;

class ReminderScheduler
{
    #region Methods

    internal void ResetItems(List<ErrorInfo> licences)
    {
        for (int i = licences.Count - 1; i >= 0; i--)
        {
            ErrorInfo InfosW = licences[i];
            InfosW.StatusInformation = ErrorInfo.sWarning() | ErrorInfo.sAfter3Days();
            InfosW.SetDaysLeft(0);
            InfosW.MinutesLeft = 0;
        }

    }

    internal void ResolveOverlappingItems(List<ErrorInfo> licences)
    {
        List<ErrorInfo> List = new List<ErrorInfo>();

        //Collect the flagged licences together with their child infos
        for (int l = 0; l < licences.Count; l++)
        {
            ErrorInfo CurrentInfo = licences[l];
            if (CurrentInfo.StatusInformation == ErrorInfo.sWarning())
            {
                List.Add(CurrentInfo);
                for (int j = 0; j < CurrentInfo.ChildInfos.Count; j++)
                    List.Add(CurrentInfo.ChildInfos[j]);
            }
        }

        bool[] boolRemove = new bool[List.Count];

        //For each line with days remaining, follow the chain of matching lines with the same use PID and type
        for (int b = 0; b < List.Count; b++)
        {
            ErrorInfo Current1 = List[b];

            if (Current1.GetDayRemain() > 0)
            {
                bool Break = false;
                int Time = Current1.GetDayRemain();
                int Min = Current1.GetMinRemain();
                int PID = Current1.GetPID();
                int Kind = Current1.Type;
                for (int d = 0; d < List.Count; d++)
                    boolRemove[d] = true;
                boolRemove[b] = false;
                while (!Break)
                {
                    ErrorInfo Best = null;
                    for (int a = 0; a < List.Count && Best == null; a++)
                    {
                        if (boolRemove[a])
                        {
                            ErrorInfo Current2 = List[a];

                            if (Current2.GetUsePID() == PID && Current2.Type == Kind)
                            {
                                if (100 * Current2.GetDayLimit() + Current2.GetMinLimit() <= 100 * Current1.GetDayLimit() + Current1.GetMinLimit())
                                    if (!(100 * Time + Min > 100 * Current2.GetDayLimit() + Current2.GetMinLimit()))
                                    {
                                        Best = Current2;
                                        Best.SetRemove(false);

                                        if (Best.GetDayRemain() > 0)
                                        {
                                            Time = Best.GetDayRemain();
                                            Min = Best.GetMinRemain();
                                            PID = Best.GetPID();
                                            boolRemove[a] = false;
                                        }
                                        else
                                        {
                                            Current1.StatusInformation &= ~ErrorInfo.sWarning();
                                            Current1.Best = Best;
                                        }

                                    }

                            }
                        }
                    }

                    Break = (Current1.StatusInformation & ErrorInfo.sWarning()) <= 0 || Best == null;
                }
            }
            else
            {
                Current1.StatusInformation &= ~ErrorInfo.sWarning();
            }
        }
    }

    internal void RefreshSchedules(List<ErrorInfo> licences, DateTime date, DateTime mtdate)
    {
        for (int l = licences.Count - 1; l >= 0; l--)
        {
            ErrorInfo info = licences[l];
            //Full Licences
            if (info.Type == DateRuleKind.Full())
            {
                if (date < mtdate.AddHours(-26))
                {
                    info.StatusInformation = ErrorInfo.sWarning() | ErrorInfo.sAfter3Days();
                    info.SetDaysLeft(0);
                    info.MinutesLeft = 0;
                }
                else
                {
                    DateTextConverter DateX = new DateTextConverter();
                    DateTime MaintExpire = DateX.ParseWithSlashFormat(info.Date);
                    MaintExpire = MaintExpire.AddDays(1 + info.Days);
                    info.Expiration = MaintExpire;
                    if (date > MaintExpire)
                    {
                        info.StatusInformation = ErrorInfo.sWarning() | ErrorInfo.sExpired();
                        info.Message = MessageTexts.MaintenanceFeeExpired();
                    }
                    else
                    {
                        if ((info.CEN50 & ErrorInfo.sCEN50RemoveContinue()) == 0)
                            info.CEN50 |= ErrorInfo.sOK();

                        TimeSpan diff = MaintExpire.Subtract(date);
                        info.SetDaysLeft(diff.Days > info.Days ? info.Days : diff.Days);
                    }
                }
            }
            else if (info.GetDateFirstUse() != DateTime.MinValue)
            {
                //Valid for one day after first use
                if (date < mtdate.AddHours(-26))
                {
                    info.StatusInformation = ErrorInfo.sWarning() | ErrorInfo.sAfter3Days();
                    info.SetDaysLeft(0);
                }
                else
                {
                    info.Expiration = info.GetDateFirstUse().AddDays(1);
                    if (info.Expiration < date)
                    {
                        info.StatusInformation = ErrorInfo.sWarning() | ErrorInfo.sExpired();
                        info.Message = MessageTexts.DemoOver();
                    }
                    else
                    {
                        if ((info.CEN50 & ErrorInfo.sCEN50RemoveContinue()) == 0)
                            info.CEN50 |= ErrorInfo.sOK();

                        TimeSpan diff = info.GetDateFirstUse().Subtract(date);
                        info.SetDaysLeft(diff.Days);
                    }
                }
            }
            foreach (ErrorInfo info2 in info.ChildInfos)
            {
                info2.Days = info.Days;
                info2.SetDaysLeft(info.GetDaysLeft());
                info2.CEN50 = info.CEN50;
                info2.StatusInformation = info.StatusInformation;
            }//Set info for "children"
        }
    }

    internal void MarkSupersededItems(List<ErrorInfo> licences)
    {
        DateTime DateTime = DateTime.Now;
        List<ErrorInfo> List = licences;
        for (int l = List.Count - 1; l >= 0; l--)
        {
            ErrorInfo InfoX = List[l];
            //Only "normal" statuses
            if (InfoX.StatusInformation == 0)
            {
                //Check for overlapping licences...
                for (int l2 = 0; l2 < List.Count; l2++)
                {
                    ErrorInfo InfoY = List[l2];
                    if ((object)InfoY != (object)InfoX && InfoY.StatusInformation == 0 &&
                        (InfoY.CEN50 & ErrorInfo.sCEN50RemoveContinue()) == 0)
                    {
                        bool bf = false;
                        if (InfoX.Type == DateRuleKind.Full())
                        {
                            if (InfoY.Type == DateRuleKind.Net || InfoY.Type == DateRuleKind.Multiple)
                                bf = false;
                            else
                            {
                                if (InfoY.GetTimeStart() == DateTime.MinValue || InfoY.GetDateFirstUse() >= InfoX.GetDateFirstUse())
                                {
                                    bf = true;
                                }
                            }
                        }
                        else if (InfoX.Type == DateRuleKind.Single)
                        {
                            if (InfoY.Type == DateRuleKind.Single)
                            {
                                if (InfoY.GetTimeStart() != DateTime.MinValue)
                                {
                                    if (InfoX.GetTimeStart() != DateTime.MinValue)
                                    {
                                        if (InfoX.MinuteUse < InfoY.MinuteUse && DateTime >= InfoY.ValidFrom)
                                            bf = true;
                                    }
                                }
                                else
                                {
                                    if (InfoX.GetTimeStart() != DateTime.MinValue)
                                        bf = true;
                                }
                            }
                        }
                        if (bf)
                        {
                            if (InfoY.YouCanMimicThisInfo(InfoX))
                            {
                                InfoX.CEN50 |= ErrorInfo.sCEN50RemoveContinue();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
}
