/*
 * Wraps a SerialPort so its settings can be edited as properties and received bytes are passed on
 * as whole arrays. Both constructors end in Init, which builds the SerialPort from the stored name
 * and baud rate and hooks its DataReceived event. SP_DataReceived then drains what the port has
 * buffered and hands it to the delegate in DataReceiveHandler. Enabled opens or closes the port,
 * DataSend writes bytes, and PortName and BaudRate keep the fields in step with the SerialPort.
 */
using System;
using System.IO.Ports;
using System.ComponentModel;
using TalleTor;

namespace TalleTor.IO.Ports
{
    /// <exclude/>
    [ Serializable ]
    public class ComPort : IDisposable
    {
        private string fPortName = "";
        private int fBaudRate;
        private bool disposed;
        /// <summary>
        /// Not serialized, so only the name, baud rate and disposed fields are stored when a
        /// ComPort is serialized.
        /// </summary>
        [ NonSerialized ] private SerialPort fSP;
        [ NonSerialized ] private DataReceive fDataReceiveHandler;
        
        #region Construction/Destruction

        public ComPort ( string aName, int aBaudRate )
        {
            fPortName = aName;
            fBaudRate = aBaudRate;
            Init ();
        }
 
        public ComPort ()
        {
            Init ();
        }

        ~ComPort ()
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
            // The disposed flag turns repeat calls, from Dispose or the finalizer, into no-ops.
            if ( !this.disposed )
            {
                fSP.Dispose ();
                this.disposed = true;
            }
        }
        #endregion
        
        public void Init ()
        {
            // A null or empty name selects the parameterless SerialPort with its default settings;
            // otherwise the stored name and baud rate are passed in.
            if ( String.IsNullOrEmpty ( fPortName ) ) {
                fSP = new SerialPort();
            }
            else {
                fSP = new SerialPort ( fPortName, fBaudRate );
            }

            fSP.DataReceived += new SerialDataReceivedEventHandler ( SP_DataReceived );
        }

        public void DataSend ( byte[] aData )
        {
            if ( aData != null )
            {
                fSP.Write ( aData, 0, aData.Length );
            }            
        }

        /// <summary>
        /// Runs on the thread that SerialPort raises DataReceived on, so the handler runs there
        /// too. It reads the count buffered at that moment: 5 waiting bytes give a 5-byte array,
        /// and none waiting gives an empty one.
        /// </summary>
        private void SP_DataReceived ( object sender, SerialDataReceivedEventArgs e )
        {
            byte[] Data = new byte[fSP.BytesToRead];
            fSP.Read ( Data, 0, Data.Length );

            if ( DataReceiveHandler != null )
            {
                DataReceiveHandler ( Data ); 
            }           
        }

        [ Browsable ( false ) ]
        public SerialPort Port
        {
            get
            {
                return fSP;
            }
        }
        
        [ Browsable ( false ) ]
        public bool Enabled {
            get {
                return fSP.IsOpen;
            }
            set {
                // The port is opened or closed only when its state changes, so setting the same
                // value twice does nothing.
                if ( value ) {
                    if ( !fSP.IsOpen ) fSP.Open ();
                }
                else {
                    if ( fSP.IsOpen ) fSP.Close ();
                }                
            }
        }
        
        [ Browsable ( false ) ]
        public DataReceive DataReceiveHandler {
            get {
                return fDataReceiveHandler;
            }
            set {
                fDataReceiveHandler = value;
            }
        }
        
        [ DisplayName ( "Имя порта" ), Description ( "Имя последовательного порта" ), TypeConverter ( typeof ( ComPortNameTypeConverter ) ) ]
        public string PortName {
            get {
                // The getters read back from the SerialPort and refresh the field, so the field
                // follows changes made directly through Port.
                fPortName = fSP.PortName;
                return fPortName;
            }
            set {
                fPortName = value;
                fSP.PortName = fPortName;
            }
        }
        
        [ Description ( "Скорость последовательного порта" ), DisplayName ( "Скорость" )]        
        public int BaudRate {
            get {
                fBaudRate = fSP.BaudRate;
                return fBaudRate;
            }
            set {
                fBaudRate = value;
                fSP.BaudRate = fBaudRate;
            }
        }
    }
}
