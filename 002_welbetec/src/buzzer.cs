using System;




using System.Runtime.InteropServices;

using System.Threading;



namespace welbetec
{
    #region comment

    [ClassInterface(ClassInterfaceType.AutoDual)]

    [System.Runtime.InteropServices.ComVisible(true)]

    [ProgIdAttribute("welbetec.buzzer")]

    #endregion

    public class buzzer

    {

        [DllImport("inpout32.dll", EntryPoint = "Out32")]

        private static extern void Out32(short PortAddress, Int16 Data);



        [DllImport("inpout32.dll", EntryPoint = "Inp32")]

        private static extern char Inp32(short PortAddress);



        public void Beep(Int32 sfreq, Int32 sslep, Int32 stime)

        {

            Int32 freq;

            uint i;



            freq = sfreq * 1000;

            // The divisor is 1193180 / sfreq, so 1000 Hz gives 1193. A zero sfreq throws a
            // divide-by-zero error.
            freq = 1193180 * 1000 / freq; //calculate Divisor



            Out32(0x43, 0xB6);    //0xB6=10110110

                                  // Bits Description

                                  //7-6 Select Counter#

                                  //5-4 Read Mode 0=Latch#, 1=lsb of count, 2=nsb of count, 3=lsb, then msb

                                  //3-1 Operating Mode

                                  //0 BCD/binary (BCD not supported)



            for (i = 1; i <= stime; ++i)

            {

                Out32(0x42, (byte)(freq & 0xff));   //Send lower Divisor first

                // The low byte must go before the high byte, because the mode byte above asks for
                // that order.
                Out32(0x42, (byte)(freq >> 8));     // Send upper divisor



                Thread.Sleep(10);

                // Setting bits 0 and 1 of port 0x61 starts the tone. The read keeps the other bits
                // as they were.
                Out32(0x61, (byte)(Convert.ToByte(Inp32(0x61)) | 3));

                Thread.Sleep(sslep);

                // Clearing the same two bits silences the speaker until the next repeat.
                Out32(0x61, (byte)(Convert.ToByte(Inp32(0x61)) & 0xFC));

            }

        }



    }

}
