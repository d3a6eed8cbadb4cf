/*
 * Turns the event-driven ComPort into a blocking request and reply. SendAndReceive opens the port,
 * arms two one-shot timers, sends the request, then spins until CheckStatus sets the quiet-gap or
 * time-out flag. Receive is called from the port's data event; it appends each chunk to the list
 * and restarts the quiet-gap timer. The lock on the wrapper guards the list, flags and timers
 * across these threads, and each call replaces the list and gap length that Receive uses.
 */
using TalleTor;
using System;
using System.Collections.Generic;
using System.Threading;

namespace TalleTor.IO.Ports
{
    public class WrapperSyncPort : IDisposable
    {
        private ComPort CP;
        private List<byte> Data;
        private bool QuietGap;
        private TimerCallback timerDelegate;
        private bool TimeOut;
        private int SensTimeOut;
        private bool disposed;
        private Timer TimerTimeOut;
        private Timer TimerQuietGap;

        #region Construction/Destruction
        public WrapperSyncPort ( ComPort comport )
        {
            timerDelegate = new TimerCallback(CheckStatus);
            // Both timers call CheckStatus and are told apart by their state object: 1 for the
            // time-out, 0 for the quiet gap. Both start disarmed.
            TimerTimeOut = new Timer(timerDelegate, 1, Timeout.Infinite, Timeout.Infinite);
            TimerQuietGap = new Timer(timerDelegate, 0, Timeout.Infinite, Timeout.Infinite);            
            if ( comport == null ) 
                throw new UserException("Объект порта равен null");

            CP = comport;
            // Adds to the port's delegate rather than replacing it, so other handlers already on
            // it keep receiving.
            CP.DataReceiveHandler += new DataReceive(Receive);
        }

        ~WrapperSyncPort ()
        {
            Dispose ( true );
        }

        public void Dispose ()
        {
            Dispose ( true );
            GC.SuppressFinalize ( this );
        }

        private void Dispose ( bool disposing )
        {
            if ( !this.disposed )
            {
                // The port may outlive the wrapper, so the wrapper stops taking what it receives.
                if ( CP != null ) CP.DataReceiveHandler -= new DataReceive(Receive);
                TimerQuietGap.Dispose ();
                TimerTimeOut.Dispose ();
                this.disposed = true;
            }
        }
        
        #endregion
        /// <summary>
        /// Before any byte arrives, both timers run, so with no reply the call returns an empty
        /// array after the shorter of timeOut and sensTimeOut. Example with sensTimeOut 50: chunks
        /// at 20 and 60 ms move the gap's end to 70 and then 110 ms, so the call returns at about
        /// 110 ms.
        /// </summary>
        public byte[] SendAndReceive(byte[] sendData, int sensTimeOut, int timeOut, bool close)
        {
            SensTimeOut = sensTimeOut;
            Data = new List<byte>();
            CP.Enabled = true;
            QuietGap = false;
            TimeOut = false;
            // The timers are armed before the send, so an answer that comes at once stops them.
            TimerTimeOut.Change(timeOut, Timeout.Infinite);
            TimerQuietGap.Change(SensTimeOut, Timeout.Infinite);
            CP.DataSend(sendData);
            
            while (!QuietGap && !TimeOut)
            {
                // Sleep(0) gives the rest of the time slice to other ready threads between checks
                // of the flags.
                Thread.Sleep(0);
            }

            if (close) CP.Enabled = false;

            // A chunk may still be arriving, so the list is read under Receive's lock.
            lock(this)
            {
                return Data.ToArray();
            }
        }
        
        /// <summary>
        /// The parameter Data hides the field, so the list is reached as this.Data.
        /// </summary>
        private void Receive(byte[] Data)
        {
            lock(this)
            {
                // The first chunk disarms the overall time-out for good, so after that only a
                // quiet gap can end the wait.
                TimerTimeOut.Change(Timeout.Infinite, Timeout.Infinite);
                TimerQuietGap.Change(Timeout.Infinite, Timeout.Infinite);

                for (int i = 0; i < Data.Length; i++)
                {
                    this.Data.Add(Data[i]);
                }

                // Rearmed only after the bytes are stored, so the gap counts from the end of this
                // chunk.
                TimerQuietGap.Change(SensTimeOut, Timeout.Infinite);
            }
        }

        private void CheckStatus(object state)
        {
            lock(this)
            {
                // Whichever timer fires first stops the other as well, so only one flag is set for
                // the wait.
                TimerTimeOut.Change(Timeout.Infinite, Timeout.Infinite);
                TimerQuietGap.Change(Timeout.Infinite, Timeout.Infinite);

                switch ((int)state)
                {
                    case 0:
                        QuietGap = true;
                        break;
                    case 1:
                        TimeOut = true;
                        break;
                }
            }
        }
        
        
    }
}
