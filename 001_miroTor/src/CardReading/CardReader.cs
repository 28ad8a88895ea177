using System.Collections.Generic;
using System.Windows.Forms;
using CodecErrors;
using ResourceStrings;
using XmlCrypto;
using App.RemoteClient;

namespace CardReading
{
    class CardReader
    {
        List<CardModels.CardEntry> entries = null;

        internal static int GetOptionOne()
        { return 1; }

        internal static int ReaderType
        {
            get { return 2; }
        }

        internal static int GetOptionZero()
        { return 0; }

        internal static int GetCommandOne()
        { return 1; }

        internal static int GetCommandNone()
        { return 0; }

        internal static int GetCommandTwo()
        { return 1; }

        internal static int GetCommandThree()
        { return 2; }

        internal static int GetCommandFour()
        { return 3; }

        internal static int GetLevelZero()
        { return 0; }

        internal static int GetLevelOne()
        { return 1; }

        internal static int GetLevelTwo()
        { return 2; }


        internal CardReader()
        {
            entries = new List<CardModels.CardEntry>();
        }
        internal CardReader(int e, int o, int r)
        {
            entries = new List<CardModels.CardEntry>();
            entries.Add(new CardModels.CardEntry(e, o, r));
        }

        internal void AddEntry(int e, int o, int r)
        {
            entries.Add(new CardModels.CardEntry(e, o, r));
        }

        internal List<CardModels.CardEntry> GetEntries()
        {
            return entries;
        }

        internal int Request(ref bool Ok)
        {
            int iner = 0;
            Ok = true;

            iner = RemoteXmlClient.UploadAndUpdateRecords(entries);
            if (iner == 0)
            {
                for (int i = 0; i < entries.Count; i++)
                    Ok = Ok &&(entries[i].Status == CardModels.CardEntry.GetStatusSuccess());
            }

            return iner;
        }

        internal int SelectEntry(ref bool Ok, int mode)
        {
            int iner = 0;
            Ok = true;

            iner = RemoteXmlClient.SendCommandWithMode(entries, mode);

            return iner;
        }

        internal int Release()
        {
            return RemoteXmlClient.SubmitRecords(entries);
        }

        internal static int GetReaderVersion()
        {
            return RemoteXmlClient.RequestStatusA();
        }

        internal static int GetReaderStatus()
        {
            return RemoteXmlClient.RequestStatusB();
        }

        internal static int SetDeviceMode(int value)
        {
            return RemoteXmlClient.SendNumericCommand(value);
        }

        internal static int QueryDeviceInfo(int value)
        {
            return RemoteXmlClient.SendSecondaryCommand(value);
        }

        internal static int LoadEntries(ref List<CardModels.CardEntry> oInfo)
        {
            return RemoteXmlClient.LoadRecords(ref oInfo);
        }

        internal static int GetValueAndText(ref int value, ref string text)
        {
            return RemoteXmlClient.ReceiveValueAndText(ref value, ref text);
        }

        internal static int ApplyConfig(int value)
        {
            return RemoteXmlClient.SendModeSelection(value);
        }

        internal static void WriteEntryData(ref string wszMsg, int nErrNo)
        {
            RemoteXmlClient.MapResultText(ref wszMsg, nErrNo);
        }

        internal static void RegisterCallback(talveNia.CallBackMethod oNotifyCallback)
        {
            RemoteXmlClient.RegisterCallback(oNotifyCallback);
        }
    }
}
