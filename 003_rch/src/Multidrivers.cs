/*
 * Sends a batch of text commands to a fiscal printer through a UPOS driver object and returns one
 * status string. Each call to Invia builds a fresh driver object, subscribes the handlers below,
 * picks the model, opens the link chosen by tipcol, sends "=K", then sends each line of txtCMD
 * through DirectIO and finally closes the link. The fields vret, stest, IOUserData and ISConnected
 * carry state between these steps, and ISConnected gates each stage so that a failure skips the
 * later stages. Device events are shown to the user in message boxes.
 */
using System;
using System.Linq;
using Microsoft.PointOfService;
using System.IO;
using System.Windows.Forms;

using Microsoft.PointOfService.RCHGROUP.UPOS;

namespace rch
{
    public class Multidrivers
    {
        /// <summary>
        /// Set to true at the start of each Invia call and set to false when opening or "=K" fails.
        /// It is set to false again after a successful Close.
        /// </summary>
        public bool ISConnected;
        /// <summary>
        /// Replaced by a new instance on every Invia call, so it holds only the most recent
        /// connection.
        /// </summary>
        public Microsoft.PointOfService.RCHGROUP.UPOS.MULTIFiscalPrinter MySerialTest = null;
        private DirectIOData IOUserData;
        /// <summary>
        /// Result being built up across the steps of Invia. It is reset to "OK" on each call.
        /// </summary>
        string vret = "";
        string stest = "";
        /// <summary>
        /// Returns the raw reply to the last command when every reply succeeds. It returns "ERRORE"
        /// or "CARTAERRORE" when a step fails or a reply is flagged, and the exception text if
        /// Close throws. An empty txtCMD sends nothing, so the result stays "OK". A null txtCMD
        /// makes StringReader throw, which gives "ERRORE".
        /// </summary>
        public string Invia(string strModel, string tipcol, string txtBoxPORT, string txtBoxIP, string txtCMD)
        {
            //tipcol LAN,LANSERVER,SERIAL,USB,WIFI

            string sLine = "";

            MySerialTest = new Microsoft.PointOfService.RCHGROUP.UPOS.MULTIFiscalPrinter();
            MySerialTest.DirectIOEvent += new DirectIOEventHandler(RispondiAEvento);
            MySerialTest.StatusUpdateEvent += new StatusUpdateEventHandler(RispondiAEventoStausUpdate);
            MySerialTest.ErrorEvent += new DeviceErrorEventHandler(RispondiAErrorEvent);
            MySerialTest.TimeOutEvent += new Microsoft.PointOfService.RCHGROUP.UPOS.MULTIFiscalPrinter.TimeOUTEventHandler(RispondiATimeOutEvent);
            MySerialTest.LANSocketEvent += new Microsoft.PointOfService.RCHGROUP.UPOS.MULTIFiscalPrinter.LANSocketEventHandler(RispondiALANSocketEvent);
            vret = "OK";
            ISConnected=true;

            try
            {

                // Matching is exact and case-sensitive. Any unrecognised model falls back to the
                // same value as "IGLOBE".
                switch (strModel)
                {
                    case "IGLOBE":
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_IGLOBE;
                        break;
                    case "ISWING":
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_ISWING;
                        break;
                    case "FLEA":
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_FLEA;
                        break;
                    case "GLOBE":
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_GLOBE;
                        break;
                    case "TILL":
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_TILL;
                        break;
                    case "ONDA":
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.SAM4S_ONDA;
                        break;
                    case "SPOT":
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.SAM4S_SPOT;
                        break;
                    case "OVER":
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.CustomOverlook;
                        break;
                    case "PRINTF":
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Ithaca_PRINTF;
                        break;
                    default:
                        MySerialTest.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_IGLOBE;
                        break;
                }

                // Any tipcol outside these five values opens nothing and leaves ISConnected true.
                // WIFI only sets a timeout here.
                if (tipcol == "LAN")
                {
                    MySerialTest.IsServer = false;
                    MySerialTest.IsLAN = true;
                    // In LAN mode the driver connects out to txtBoxIP:txtBoxPORT. In LANSERVER
                    // mode it listens on txtBoxPORT instead.
                    MySerialTest.OpenIP(txtBoxIP, txtBoxPORT);
                }

                if (tipcol == "LANSERVER")
                {
                    MySerialTest.IsLAN = true;
                    MySerialTest.IsServer = true;
                    MySerialTest.OpenListen(txtBoxPORT);
                }


                if (tipcol == "USB")
                {
                    MySerialTest.USBComMode = true;
                    MySerialTest.Open();
                }

                if (tipcol == "SERIAL")
                {
                    MySerialTest.USBComMode = false;
                    // In SERIAL mode txtBoxPORT carries the COM port name rather than a TCP port.
                    MySerialTest.ECRPortCOM = txtBoxPORT;
                    MySerialTest.Open();
                }

                if (tipcol == "WIFI")
                {
                    MySerialTest.WiFiTimeOut = 5000;
                }

            }
            catch (Exception e)
            {
                // A setup failure skips both the "=K" step and the batch, but the Close below is
                // still attempted.
                vret = "ERRORE";
                ISConnected=false;
            }

            //ricevo x all'apertura
            if (ISConnected)
            {
                stest = "";
                // The "=K" command is sent once right after opening, before the batch; its reply
                // is read into stest but never returned. If it fails, the batch is not sent and
                // the result is "ERRORE".
                try
                {
                    IOUserData = MySerialTest.DirectIO(0, 0, "=K");
                    stest = IOUserData.Object.ToString();
                }
                catch (Exception)
                {
                    vret = "ERRORE";
                    ISConnected = false;
                }
            }

            if (ISConnected)
            {

                try
                {
                    using (StringReader reader = new StringReader(txtCMD))
                    {
                        // Each line of txtCMD is one command. A later success never replaces an
                        // earlier "ERRORE" or "CARTAERRORE".
                        while ((sLine = reader.ReadLine()) != null)
                        {
                            IOUserData = MySerialTest.DirectIO(0, 0, sLine);

                            stest = IOUserData.Object.ToString();

                            // "EP" is checked first, so a reply containing both "EP" and "ES"
                            // yields "CARTAERRORE". The message box blocks the loop until it is
                            // dismissed, and then the next line is sent. The two error markers can
                            // overwrite each other, so the last flagged reply decides. For replies
                            // "A", "xEPx", "B" the result is "CARTAERRORE".
                            if (stest.Contains("EP"))
                            {
                                vret = "CARTAERRORE";
                                System.Windows.Forms.MessageBox.Show("Fine carta!, sostituire rotolo e cliccare su OK, controllare lo scontrino!");
                            }
                            else if (stest.Contains("ES") || stest.Contains("EG"))//corregge errore correzioni 
                            {
                                vret = "ERRORE";

                            }
                            else if (vret != "ERRORE" && vret != "CARTAERRORE")
                            {
                                // On success the result becomes the raw reply, so a clean batch
                                // returns the reply to its last line rather than "OK".
                                vret = IOUserData.Object.ToString();
                            }
                        }

                    }
                }
                catch (Exception)
                {
                    // An exception stops the batch, and the remaining lines are not sent.
                    vret = "ERRORE";

                }

                // This catches a batch whose last unflagged reply was the empty string.
                if( vret =="" )
                {
                    vret = "ERRORE";
                }
                
            }

            try
            {
                // Close is attempted on every path, even after a failed open. If it throws, the
                // full exception text replaces any earlier result.
                MySerialTest.Close();
                ISConnected = false;
            }
            catch (Exception e)
            {
                vret = e.ToString();
            }


            return vret;
        }




        /// <summary>
        /// This handler and the next are subscribed in Invia but have empty bodies, so those events
        /// have no effect.
        /// </summary>
        public void RispondiATimeOutEvent(System.String Messaggio)
        { }

        public void RispondiALANSocketEvent(System.String Messaggio)
        { }


        /// <summary>
        /// Shows the payload of each device DirectIO event. If e.Object is null, ToString throws,
        /// and the exception text is shown instead.
        /// </summary>
        private void RispondiAEvento(object o, DirectIOEventArgs e)
        {
            try
            {

                string lstring = "";
                lstring = e.Object.ToString();
                MessageBox.Show("evento " + lstring);

            }
            catch (Exception ez)
            {
                MessageBox.Show("evento err. " + ez.ToString());

            }
        }

        /// <summary>
        /// Only an exception raised while reading e.Status reaches the user.
        /// </summary>
        public void RispondiAEventoStausUpdate(object o, StatusUpdateEventArgs e)
        {
           
             
              try{
               string stausupda = "Status Update: " + e.Status.ToString();

              }catch (Exception ez)
              {
                  MessageBox.Show("RCH.DLL : " + ez.ToString());
              }
	}

        /// <summary>
        /// Shows the error code and the extended error code together in one message box.
        /// </summary>
        public void RispondiAErrorEvent(object o, DeviceErrorEventArgs e)
        {
            string errorstring="";
            string errorextended;
            errorstring = e.ErrorCode.ToString();
            errorextended = e.ErrorCodeExtended.ToString();

            MessageBox.Show("ErrorEvent: "+ errorstring + " "+ errorextended);

        }


    }
}
