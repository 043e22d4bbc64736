using CvDotNetCoreStub;
using DM2WebLib.DM2Cache;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace DM2WebLib
{
    //<summary>
    //Class allows to override the streams behaviour.
    //it takes on backing stream which essentially it passes all the stream method calls.
    //Also some logging is done.  One caveat to keep in mind is that this stream can NOT be seeked.
    //</summary>
    public class CVStream : CvStubStream
    {
        protected static EvDebugDM2Wrapper WebServerLogger = DM2WebLib.Utils.LogUtil.getLogger();

        protected Stream inStream;
        protected string streamName;
        //This timer will close the stream in case user forgot to call the Close method.
        //This will auto close the open stream in case the stream is not used.Default is 60 sec .As configured in registry "StreamAutoCloseTimeoutInSec"
        protected Timer readTimer;
        //default: 60000 ms
        protected int readTimeout = 60000;

        //default: 5 mb
        protected int bufferSize = 5242880;

        protected int waitTimes;

        /// <summary>
        /// inStream is not set here, so a subclass must assign it. The idle countdown starts at
        /// construction, not at the first Read.
        /// </summary>
        public CVStream(string streamName)
        {

            this.streamName = streamName;
            waitTimes = readWaitTimes();
            SetTimer();
        }

        public CVStream(string streamName, Stream baseStream)
        {
            this.inStream = baseStream;
            this.streamName = streamName;
            waitTimes = readWaitTimes();
            SetTimer();
        }

        /// <summary>
        /// The value is cached under CacheEntity.Registry so configuration is not read for every
        /// stream. It is 60 when configuration has no value.
        /// </summary>
        private int readWaitTimes()
        {
            int retVal = 0;
            object objRetVal = CacheImpl.Get("PartialStreamingWaitTimes", CacheImpl.CacheEntity.Registry);
            if(objRetVal != null && (objRetVal is int))
            {
                retVal = (int)objRetVal;
            }
            else
            {
                retVal = dmConf.GetGenericIntVal("PartialStreamingWaitTimes", 60);
                CacheImpl.AddWithExpiry("PartialStreamingWaitTimes", retVal, CacheImpl.CacheEntity.Registry);
            }
            return retVal;
        }
        /// <summary>
        /// A stream that can be used to read the data from.
        /// Since we are wrapping another stream we pass the can read to that one.
        /// If that stream can not be read the whole procedure will crash...
        /// </summary>
        public override bool CanRead
        {
            get
            {
                return this.inStream.CanRead;
            }
        }

        /// <summary>
        /// This stream can NOT be seeked.  It will always return false.
        /// </summary>
        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This stream can NOT be written to it will always return false.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Throws an exception since this stream does not support writing
        /// </summary>
        public override void Flush()
        {
            WebServerLogger.DebugLvl("CVSteam:Flush", 4, "Flush method called for:{0}", this.streamName);
            throw new Exception("This stream does not support writing.");
        }

        /// <summary>
        /// Throws an exception since this stream does not support length.
        /// </summary>
        public override long Length
        {
            get
            {
                WebServerLogger.Error("CVSteam:Length", "Length property called for:{0}", this.streamName);
                throw new Exception("This stream does not support the Length property.");
            }
        }

        /// <summary>
        /// Just return the original streams position
        /// </summary>
        public override long Position
        {
            get
            {
                // Passed through from the inner stream; only setting the position is refused.
                return this.inStream.Position;
            }
            set
            {
                WebServerLogger.Error("CVSteam:Position", "Position property called for:{0}", this.streamName);
                throw new Exception("This stream does not support setting the Position property.");
            }
        }

        /// <summary>
        /// Throws an exception since this stream does not support seek.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            WebServerLogger.Error("CVSteam:Seek", "Seek method called for:{0}", this.streamName);
            throw new Exception("This stream does not support seeking.");
        }

        /// <summary>
        /// Throws an exception since this stream does not suppott SetLength
        /// </summary>		

        public override void SetLength(long value)
        {
            WebServerLogger.Error("CVSteam:SetLength", "SetLength method called for:{0}", this.streamName);
            throw new Exception("This stream does not support setting the Length.");
        }

        /// <summary>
        /// Throws an exception since this stream does not support writing.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new Exception("This stream does not support writing.");
        }

        /// <summary>
        /// Also runs on a thread-pool thread when the idle timer fires. The timer is stopped and
        /// disposed before the inner stream closes, and set to null so a later Close skips this
        /// part.
        /// </summary>
        public override void Close()
        {
            //Clean up memory 
            WebServerLogger.DebugLvl("CVSteam:Close", 4, "Closing stream for:{0}", this.streamName);
            if (this.readTimer != null)
            {
                StopTimer();
                this.readTimer.Dispose();
                this.readTimer = null;
            }
            if (this.inStream != null)
            {
                this.inStream.Close();
            }
            base.Close();
        }

        /// <summary>
        /// inStream is set to null here, which makes any later Read throw InvalidDataException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            WebServerLogger.DebugLvl("CVSteam:Dispose", 4, "Disposing stream for:{0}", this.streamName);
            if (this.inStream != null)
            {
                this.inStream.Dispose();
                this.inStream = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Overriding the read method.
        /// </summary>		
        /// <param name="buffer">Buffer to use.</param>
        /// <param name="offset">Offset in the buffer to start writing.</param>
        /// <param name="count">Number of bytes to read from the buffer.</param>
        /// <returns>Number of bytes actually read.</returns>
        public override int Read(byte[] buffer, int offset, int count)
        {

            var function = "CVSteam:Read";
            // A null inner stream means this stream was already disposed, e.g. after the idle
            // timeout.
            if (this.inStream == null)//Invalid 
            {
                WebServerLogger.Error(function, "Internal stream for has been destroyed because of time out:{0}", this.streamName);
                throw new InvalidDataException();
            }
            // The timer is paused during the read so a slow read is not cut off. It is re-armed
            // afterwards, so the timeout measures idle time between reads.
            StopTimer();
            int outBytes = ReadInternal(buffer, offset, count);
            StartTimer();
            return outBytes;
        }

        /// <summary>
        /// Override point for subclasses; Read already handles the timer around this call.
        /// </summary>
        protected virtual int ReadInternal(byte[] buffer, int offset, int count)
        {
            var function = "CVSteam:ReadInternal";

            int outBytes = this.inStream.Read(buffer, offset, count);
            WebServerLogger.DebugLvl(function, 5, "Read request for {0}, offset:{1}, count:{2}, countRead:{3}", this.streamName, offset, count, outBytes);

            return outBytes;
        }

        //Preventing the underlying stream to remain open for indefinite time ,we will dispose it in case user did not call CVStream::Close()
        //in order to close the underlying connection to the streamer .
        private void SetTimer()
        {
            long timeoutInSec = dmConf.GetWebSearchServerRegistrySettingAsNumber("StreamAutoCloseTimeoutInSec", 60);
            // Seconds to milliseconds, e.g. 60 becomes 60000.
            readTimeout = (int)timeoutInSec * 1000;
            // One-shot: the period is Infinite, so the timer fires once unless StartTimer re-arms
            // it.
            readTimer = new Timer(OnTimedEvent, null, readTimeout, System.Threading.Timeout.Infinite);
        }

        protected void StartTimer()
        {
            // Close disposes the timer and sets it to null, so it is created again here.
            if (readTimer == null)
            {
                SetTimer();
            }
            else
            {
                readTimer.Change(readTimeout, System.Threading.Timeout.Infinite);
            }
        }

        protected void StopTimer()
        {
            if (readTimer != null)
            {
                // Infinite due time suspends the timer without disposing it.
                readTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }
        }

        private void OnTimedEvent(Object state)
        {
            WebServerLogger.DebugLvl("CVSteam:OnTimedEvent", 2, "Timer kicked in for stream for:{0}", this.streamName);
            Close();
        }
    }//End of CVStream class
}//End of Namespace
