using System.Windows.Forms;
using CodecErrors;
using ResourceStrings;

namespace CardModels
{
    internal class CardEntry
    {
        internal CardEntry(int serial, int channel, int address)
        {
            Serial = serial;
            Channel = channel;
            Address = address;
            Mode = GetModeDefault();
            Status = GetStatusNoCard();
            Label = "";
            m_Name = "";
            Description = "";
            Comment = "";
        }

        internal int Serial;
        internal int Channel;
        internal int Address;
        internal int Status;
        internal int SubStatus;
        internal int Mode;
        internal string Label;
        internal string m_Name;
        internal string Description;
        internal string Comment;

        internal static int GetModeDefault()
        { return 1; }   

        internal static int GetModeAlternate()
        { return 2; }   

        internal static int GetStatusSuccess()
        { return 0; }   

        internal static int GetStatusPending()
        { return 1; }   

        internal static int GetStatusFailed()
        { return 2; }   

        internal static int GetStatusCode3()
        { return 3; }   

        internal static int GetStatusCode4()
        { return 4; }   

        internal static int GetStatusNoCard()
        { return 5; }   
    }
}
