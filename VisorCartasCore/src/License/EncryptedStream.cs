/*
 * Wraps another stream and XORs every byte with a repeating key, both coming in through Read and
 * going out through Write, so the same key both encodes and decodes. Read and Write keep separate
 * byte counters, so the position in the key carries over between calls. The stream cannot seek and
 * reports no length or position.
 */
using System;
using System.Text;
using System.IO;

namespace VisorCartas.License
{
    public class EncryptedStream : Stream
    {

        private byte[] key;


        /// <summary>
        /// Counts the bytes processed so far in each direction. With a 3-byte key, after 4 bytes
        /// have been read the next byte uses key[1].
        /// </summary>
        private int readedBytes = 0, writtedBytes = 0;
        private Stream inner;

        public string Key
        {
            get
	        {
                return Encoding.UTF8.GetString(key);
	        }
            set
            {
                key = Encoding.UTF8.GetBytes(value);
            }
        }

        public EncryptedStream(Stream inner, string key)
        {
            this.inner = inner;
            this.key = Encoding.UTF8.GetBytes(key);
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override void Flush()
        {
            
        }

        public override long Length
        {
            get { throw new NotImplementedException(); }
        }

        public override long Position
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException();
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Only the bytes actually read are transformed, so a short read advances the counter
            // by that amount alone.
            int aux = inner.Read(buffer, offset, count);            
            for (int i = offset; i < offset + aux; i++)
            {
                buffer[i] = (byte)(buffer[i] ^ key[readedBytes % key.Length]);
                readedBytes++;                
            }
            return aux;
        }

        /// <summary>
        /// XORs the caller's buffer in place before writing it, so the caller's bytes are changed
        /// after the call returns.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {                
                buffer[i] = (byte)(buffer[i] ^ key[writtedBytes % key.Length]);                
                writtedBytes++;
                      
            }
            inner.Write(buffer, offset, count);
        }
    }
}
