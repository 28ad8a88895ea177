using System.IO;
using System.Text;
using App.Records;
using Xunit;

namespace miroTor.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void LogLinesReachTheLogFile()
        {
            string path = Path.GetTempFileName();
            FileLogging.FileLogger logger = new FileLogging.FileLogger();
            logger.FilePath = path;
            Notifications.INotificationSink sink = logger;
            sink.PostNotice(2001, "start");
            // Code -1 repeats the last code; an alert adds the process and thread ids.
            sink.PostAlert(-1, "again");
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("2001" + "910" + "start", lines[0]);
            Assert.Contains("2001" + "910" + "again" + "784" + System.Diagnostics.Process.GetCurrentProcess().Id, lines[1]);
            File.Delete(path);
        }

        [Fact]
        public void CodecUnpacksLicenceBlocks()
        {
            // Count 1, then level 7, rank 9 / tier 3 (0x0123), 5 seats, quota 2 / build 5 (0x0045).
            byte[] block = { 1, 7, 0x01, 0x23, 5, 0x00, 0x45 };
            App.Codec.Base64Codec codec = new App.Codec.Base64Codec();
            byte[] decoded = codec.EncodeAscii(Encoding.ASCII.GetString(new Text.Base64.Base64Codec().Encode(block)));
            // Each four-symbol group decodes to three bytes, so the last group is padded with zeros.
            Assert.Equal(new byte[] { 1, 7, 0x01, 0x23, 5, 0x00, 0x45, 0, 0 }, decoded);

            MessageNode node = new MessageNode();
            codec.EncodeBlock(decoded, 0, node);
            Assert.Equal(new[] { 7, 9, 3, 5, 2, 5 }, new[] { node.GetLevel(), node.GetRank(), node.GetTier(), node.GetSeats(), node.GetQuota(), node.GetBuild() });

            // An index past the count leaves the node as it is.
            MessageNode untouched = new MessageNode();
            codec.EncodeBlock(decoded, 1, untouched);
            Assert.Equal(0, untouched.GetLevel());
        }
    }
}
