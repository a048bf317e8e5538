using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class BuzzerTests
    {
        [Fact]
        public void BeepsThroughThePortsAndRejectsZeroHertz()
        {
            // The port-I/O stand-in appends each tone it hears to this file.
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("INPOUT32_LOG", log);
            new welbetec.buzzer().Beep(1000, 10, 2);
            Assert.Equal(new[] { "tone 1000 Hz", "silence", "tone 1000 Hz", "silence" }, File.ReadAllLines(log));

            Assert.Throws<DivideByZeroException>(() => new welbetec.buzzer().Beep(0, 10, 1));
        }
    }
}
