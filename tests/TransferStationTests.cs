/*
 * Runs JSON packages through XcenterContext.Receive into a TransferStation wired to a stub proxy
 * that has equipment only on COM1, and checks what comes back. Each call to Receive captures
 * standard output, where response and event lines appear, and standard error, where MonitorClient
 * logs its pauses. xUnit builds a new instance for each test, so the constructor's init and
 * Dispose's terminate bracket every test, each with its own temporary file.
 */
using System;
using System.IO;
using LCT.DataManager.XcenterTransferStation;
using LCT.Service.BaseLibXcenter.BLL;
using LCT.Service.MessageCommonXcenter.Model;
using Newtonsoft.Json;
using Nova.LCT.Message.Client;
using Xunit;

namespace TransferStationTests
{
    /// <summary>
    /// Drives packages through XcenterContext into the transfer station, as the start does
    /// </summary>
    public class TransferStationTests : IDisposable
    {
        private readonly TransferStation transferStation = new TransferStation();

        /// <summary>
        /// Only COM1 has an equipment list, so packages for COM2 find no equipment.
        /// </summary>
        private readonly LCTServerBaseProxy proxy = new LCTServerBaseProxy("COM1");

        /// <summary>
        /// GetTempFileName creates an empty file; the constructor fills it so that it counts as
        /// non-empty until a test deletes or rewrites it.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        /// <summary>
        /// Standard error captured by the most recent Receive call, where the MonitorClient pause
        /// and resume lines appear.
        /// </summary>
        private string log;

        public TransferStationTests()
        {
            File.WriteAllText(file, "config");
            transferStation.ServerBaseProxy = proxy;
            transferStation.InitTransferStation();
        }

        public void Dispose()
        {
            transferStation.TerminateTransferStation();
            File.Delete(file);
        }

        /// <summary>
        /// Hands one package to XcenterContext and gives back the response and event lines
        /// </summary>
        private string[] Receive(string method, string commPort, Object data)
        {
            TextWriter output = Console.Out;
            TextWriter error = Console.Error;
            StringWriter outputWriter = new StringWriter();
            StringWriter errorWriter = new StringWriter();
            // Both writers are swapped before the package goes in, so every line written while it
            // is handled is captured, and both are restored afterwards.
            Console.SetOut(outputWriter);
            Console.SetError(errorWriter);
            // The package goes through a JSON round trip, as in Main, so Json.NET turns Data into
            // a JObject for an object and leaves a string as a string.
            string line = JsonConvert.SerializeObject(new { Method = method, CommPort = commPort, Data = data });
            XcenterContext.Receive(JsonConvert.DeserializeObject<XcenterPackage>(line));
            Console.SetOut(output);
            Console.SetError(error);
            log = errorWriter.ToString();
            // Gives one element per written line; a response followed by an event gives two.
            return outputWriter.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Start of the line sent for a notify
        /// </summary>
        private static string Line(string kind, string method, string commPort, bool success, string error)
        {
            // Json.NET writes the properties in declaration order and Data is the ResultStatus, so
            // Line("response", "AirControl", "COM1", true, "") gives response
            // {"Method":"AirControl","CommPort":"COM1","Data":{"Success":true},"Error":"". The
            // Timestamp that follows changes, which is why callers use StartsWith.
            return kind + " {\"Method\":\"" + method + "\",\"CommPort\":\"" + commPort + "\",\"Data\":{\"Success\":" + (success ? "true" : "false") + "},\"Error\":\"" + error + "\"";
        }

        [Fact]
        public void BrightAdjustIsReadBackBySGetBrightAdjustConfig()
        {
            string[] set = Receive("BrightAdjust", "COM1", new { ScreenId = "S1", Brightness = 80 });
            string[] get = Receive("SGetBrightAdjustConfig", "COM1", new { ScreenId = "S1" });

            Assert.StartsWith(Line("response", "BrightAdjust", "COM1", true, ""), Assert.Single(set));
            // The prefix stops after Brightness, so it checks that 80 was stored for S1 but not
            // what the Message says.
            Assert.StartsWith("response {\"Method\":\"SGetBrightAdjustConfig\",\"CommPort\":\"COM1\",\"Data\":{\"ScreenId\":\"S1\",\"Brightness\":80,", Assert.Single(get));
        }

        [Fact]
        public void AirControlDeliversTheFileAndSendsAnAirControl02Event()
        {
            string[] lines = Receive("AirControl", "COM1", new { FilePath = file });

            Assert.Equal(2, lines.Length);
            Assert.StartsWith(Line("response", "AirControl", "COM1", true, ""), lines[0]);
            Assert.StartsWith(Line("event", "AirControl_02", "COM1", true, ""), lines[1]);
            Assert.Equal(new[] { file }, proxy.EquipmentTable["COM1"]);
            Assert.Contains("paused by XcenterUpdate", log);
            // A count of 0 shows that the key which paused sending has released it again.
            Assert.Contains("resumed by XcenterUpdate, still paused by 0", log);
        }

        /// <summary>
        /// The cases are COM2 with the file present, COM1 with the file missing, and COM1 with an
        /// empty file. Each expects a successful response and a failed AirControl_02 event whose
        /// Error is the given code.
        /// </summary>
        [Theory]
        [InlineData("COM2", "config", "2")]
        [InlineData("COM1", null, "1")]
        [InlineData("COM1", "", "13")]
        public void AirControlFailureIsSentAsAnAirControl02Event(string commPort, string content, string code)
        {
            // The file is deleted first, so a null content leaves it missing and "" leaves it
            // empty.
            File.Delete(file);
            if (content != null)
            {
                File.WriteAllText(file, content);
            }

            string[] lines = Receive("AirControl", commPort, new { FilePath = file });

            Assert.Equal(2, lines.Length);
            Assert.StartsWith(Line("response", "AirControl", commPort, true, ""), lines[0]);
            Assert.StartsWith(Line("event", "AirControl_02", commPort, false, code), lines[1]);
            Assert.Empty(proxy.EquipmentTable["COM1"]);
            // The resume line is expected only for COM1 and must be absent for COM2.
            Assert.Equal(commPort == "COM1", log.Contains("resumed by XcenterUpdate, still paused by 0"));
        }

        [Fact]
        public void AirControlSendThatThrowsResumesMonitorDataSend()
        {
            // Data is passed as a string instead of an object. The failure response is expected as
            // the second line.
            string[] lines = Receive("AirControl", "COM1", "");

            Assert.StartsWith(Line("response", "AirControl", "COM1", false, "接收数据异常[AirControl]"), lines[1]);
            Assert.Contains("resumed by XcenterUpdate, still paused by 0", log);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HardwareUpgradeSendsASystemRestart02Event(bool exists)
        {
            if (!exists)
            {
                File.Delete(file);
            }

            string[] lines = Receive("HardwareUpgrade", "COM1", new { FilePath = file });

            Assert.Equal(2, lines.Length);
            Assert.StartsWith(Line("response", "HardwareUpgrade", "COM1", true, ""), lines[0]);
            // The expected error is the same "Upgrade file not found: " text that
            // XcenterUpdate.UpgradeSend returns, while the response itself stays successful.
            Assert.StartsWith(Line("event", "SystemRestart_02", "COM1", exists, exists ? "" : "Upgrade file not found: " + file), lines[1]);
        }

        /// <summary>
        /// A valid Correction succeeds with an empty error. A string or null where an object is
        /// needed gives a failed response whose error names the method in brackets.
        /// </summary>
        [Theory]
        [InlineData("Correction", true, null, "")]
        [InlineData("BrightAdjust", false, "not json", "接收数据异常[BrightAdjust]")]
        [InlineData("Correction", false, null, "接收数据异常[Correction]")]
        public void PackageIsAnswered(string method, bool valid, string invalidData, string error)
        {
            string[] lines = Receive(method, "COM1", valid ? new { ScreenId = "S1" } : invalidData);

            Assert.StartsWith(Line("response", method, "COM1", valid, error), Assert.Single(lines));
        }

        [Fact]
        public void TerminatedStationGivesNoReply()
        {
            // After termination, the package is expected to produce no output lines at all.
            transferStation.TerminateTransferStation();

            Assert.Empty(Receive("Correction", "COM1", new { ScreenId = "S1" }));
        }
    }
}
