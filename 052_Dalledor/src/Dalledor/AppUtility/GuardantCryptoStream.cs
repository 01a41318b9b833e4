using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Dalledor.AppUtility
{
  using Math = System.Math;

  /// <summary>
  /// Provides <c>Stream</c> to encrypt or decrypt data using the Guardant dongle.
  /// Hardware or software encryption can be used.
  /// </summary>
  public class GuardantCryptoStream : Stream
  {
    /// <summary>
    /// This is 65536 bytes.
    /// </summary>
    private const int DefaultBlockSize = 64 * 1024;

    private readonly GuardantProtection _guardantProtection;
    private readonly bool _useSoftwareMode;
    
    private readonly byte[] _initializationVector;
    private readonly byte[] _key;
    
    /// <summary>
    /// In write mode this holds plaintext being gathered; in read mode it holds bytes read and then
    /// decrypted. Its length is the largest chunk the engine ever sees.
    /// </summary>
    private readonly byte[] _block;
    
    /// <summary>
    /// This is the count of valid bytes in _block. _readOffset counts how many of those bytes Read
    /// has already handed out.
    /// </summary>
    private int _offset;
    /// <summary>
    /// This is set once BaseStream returns 0 and is never reset, so BaseStream is not read again
    /// afterwards.
    /// </summary>
    private bool _isBaseStreamCompleted;
    
    private int _readOffset;

    private readonly CryptoStreamMode _mode;

		/// <summary>
    /// Create stream to decrypt data by software engine.
    /// </summary>
    /// <param name="baseStream">The stream from the data is read to encrypt or decrypt.</param>
    /// <param name="guardantProtection">The Guardant object.</param>
    /// <param name="key">The symmetric encryption/decryption key for the software engine.</param>
    /// <param name="initializationVector">The initialization vector.</param>
    /// <param name="blockSize">Block size in bytes to handle. The maximum size of the data
    /// on which the encryption algorithm is executed.
    /// If not specified, the default value for the internal buffer is 65536 bytes. </param>
    /// <returns>The stream to read decrypted data.</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="baseStream"/>
    /// or <paramref name="guardantProtection"/> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="blockSize"/>
    /// is zero or not a positive integer value.</exception>
    public static Stream CreateSoftDecryptStream(Stream baseStream,
                                                 GuardantProtection guardantProtection,
                                                 byte[] key,
                                                 byte[] initializationVector = null,
                                                 int blockSize = DefaultBlockSize)
    {
      return new GuardantCryptoStream(baseStream,
                                      CryptoStreamMode.Read,
                                      guardantProtection,
                                      key,
                                      initializationVector,
                                      true,
                                      blockSize);
    }

		/// <summary>
    /// Create stream to encrypt data by software engine.
    /// </summary>
    /// <param name="baseStream">The stream to which the encrypted data is written.</param>
    /// <param name="guardantProtection">The Guardant object.</param>
    /// <param name="key">The symmetric encryption/decryption key for the software engine.</param>
    /// <param name="initializationVector">The initialization vector.</param>
    /// <param name="blockSize">Block size in bytes to handle. The maximum size of the data
    /// on which the encryption algorithm is executed.
    /// If not specified, the default value for the internal buffer is 65536 bytes. </param>
    /// <returns>The stream to write encrypted data.</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="baseStream"/>
    /// or <paramref name="guardantProtection"/> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="blockSize"/>
    /// is zero or not a positive integer value.</exception>
    public static Stream CreateSoftEncryptStream(Stream baseStream,
                                                 GuardantProtection guardantProtection,
                                                 byte[] key,
                                                 byte[] initializationVector = null,
                                                 int blockSize = DefaultBlockSize)
    {
      return new GuardantCryptoStream(baseStream,
                                      CryptoStreamMode.Write,
                                      guardantProtection,
                                      key,
                                      initializationVector,
                                      true,
                                      blockSize);
    }

    /// <summary>
    /// Create stream to decrypt data by hardware engine.
    /// </summary>
    /// <param name="baseStream">The stream from the data is read to decrypt.</param>
    /// <param name="guardantProtection">The Guardant object.</param>
    /// <param name="initializationVector">The initialization vector.</param>
    /// <param name="blockSize">Block size in bytes to handle. The maximum size of the data
    /// on which the encryption algorithm is executed.
    /// If not specified, the default value for the internal buffer is 65536 bytes. </param>
    /// <returns>The stream to read decrypted data.</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="baseStream"/>
    /// or <paramref name="guardantProtection"/> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="blockSize"/>
    /// is zero or not a positive integer value.</exception>
    public static Stream CreateDecryptStream(Stream baseStream,
                                             GuardantProtection guardantProtection,
                                             byte[] initializationVector = null,
                                             int blockSize = DefaultBlockSize)
    {
      return new GuardantCryptoStream(baseStream,
                                      CryptoStreamMode.Read,
                                      guardantProtection,
                                      null,
                                      initializationVector,
                                      false,
                                      blockSize);
    }

    /// <summary>
    /// Create stream to encrypt data by hardware engine.
    /// </summary>
    /// <param name="baseStream">The stream to which the encrypted data is written.</param>
    /// <param name="guardantProtection">The Guardant object.</param>
    /// <param name="initializationVector">The initialization vector.</param>
    /// <param name="blockSize">Block size in bytes to handle. The maximum size of the data
    /// on which the encryption algorithm is executed.
    /// If not specified, the default value for the internal buffer is 65536 bytes. </param>
    /// <returns>The stream to write encrypted data.</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="baseStream"/>
    /// or <paramref name="guardantProtection"/> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="blockSize"/>
    /// is zero or not a positive integer value.</exception>
    public static Stream CreateEncryptStream(Stream baseStream,
                                             GuardantProtection guardantProtection,
                                             byte[] initializationVector = null,
                                             int blockSize = DefaultBlockSize)
    {
      return new GuardantCryptoStream(baseStream,
                                      CryptoStreamMode.Write,
                                      guardantProtection,
                                      null,
                                      initializationVector,
                                      false,
                                      blockSize);
    }

    /// <summary>
    /// The key and IV are stored without checks: the hardware factories pass a null key, and the IV
    /// defaults to null. The mode fixes whether this instance is read through or written through.
    /// </summary>
    private GuardantCryptoStream(Stream baseStream,
                                 CryptoStreamMode mode,
                                 GuardantProtection guardantProtection,
                                 byte[] key,
                                 byte[] initializationVector,
                                 bool useSoftwareMode,
                                 int blockSize)
    {
      Verify.Argument.IsNotNull(baseStream, "baseStream");
      Verify.Argument.IsNotNull(guardantProtection, "guardantProtection");
      Verify.Argument.IsPositive(blockSize, "blockSize");

      BaseStream = baseStream;
      _guardantProtection = guardantProtection;
      
			_key = key;
      _initializationVector = initializationVector;
      _useSoftwareMode = useSoftwareMode;

      // Both directions cut the data into chunks of this size. A stream that decrypts must use the
      // same blockSize as the one that encrypted, or the chunks will not line up.
      _block = new byte[blockSize];
      _mode = mode;
    }

    /// <summary>
    /// Position is unsupported in both modes because the stream only moves forward.
    /// </summary>
    public override long Position
    {
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
    }

    /// <summary>
    /// This reports the length of BaseStream. Each block is written back with the same byte count,
    /// so ciphertext and plaintext lengths are equal.
    /// </summary>
    public override long Length { get { return BaseStream.Length; } }

    /// <summary>
    /// Gets a value that indicates whether the current <c>GuardantCryptoStream</c> supports
    /// reading. Always returns <c>true</c> if the current stream is in the decryption mode.
    /// </summary>
    public override bool CanRead { get { return _mode == CryptoStreamMode.Read; } }

    /// <summary>
    /// Gets a value that indicates whether the current <c>GuardantCryptoStream</c> supports
    /// writing. Always returns <c>true</c> if the current stream is in the encryption mode.
    /// </summary>
    public override bool CanWrite { get { return _mode == CryptoStreamMode.Write; } }

    /// <summary>
    /// Always returns <c>false</c>.
    /// </summary>
    public override bool CanSeek { get { return false; } }

    /// <summary>
    /// Always returns <c>false</c>.
    /// </summary>
    public override bool CanTimeout { get { return false; } }

    /// <summary>Gets a reference to the stream upon which the encryption or decryption is
    /// performed to create this <c>GuardantCryptoStream</c>.</summary>
    public Stream BaseStream { get; }

    public override void SetLength(long value)
    {
      throw new NotSupportedException();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// This buffers the same way as Write, but runs on the thread pool. It shares _block and
    /// _offset with Write, so calls must not overlap. Cancellation is checked after each chunk, so
    /// a cancelled call may already have copied and flushed part of the buffer.
    /// </summary>
    public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
      return Task.Run(() =>
                      {
                        while (count > 0)
                        {
                          var delta = Math.Min(count, _block.Length - _offset);

                          Buffer.BlockCopy(buffer, offset, _block, _offset, delta);
                          _offset += delta;
                          offset += delta;
                          count -= delta;

                          if (_offset == _block.Length)
                            FlushBlock();

                          cancellationToken.ThrowIfCancellationRequested();
                        }
                      }, cancellationToken);
    }

    /// <summary>
    /// Only full blocks are encrypted here, and the tail waits in _block until Flush or Close. For
    /// example, with blockSize 65536, a 100000-byte write encrypts and writes one 65536-byte block
    /// and holds back 34464 bytes.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
      while (count > 0)
      {
        var delta = Math.Min(count, _block.Length - _offset);

        Buffer.BlockCopy(buffer, offset, _block, _offset, delta);
        _offset += delta;
        offset += delta;
        count -= delta;

        if (_offset == _block.Length)
          FlushBlock();
      }
    }

    private void FlushBlock()
    {
      // An empty block is skipped, so repeated Flush calls write nothing and never call the
      // engine.
      if (_offset == 0)
        return;

      if (_useSoftwareMode)
        _guardantProtection.EncryptSoft(_block, _offset, _key, _initializationVector);
      else
        _guardantProtection.Encrypt(_block, _offset, _initializationVector);

      // _block is written right after the engine call, so the engine is expected to transform the
      // bytes in place.
      BaseStream.Write(_block, 0, _offset);
      _offset = 0; 
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
      var bytesRead = 0;

      while (count > 0)
      {
        // BaseStream is read until the block is full or the data ends, so each decrypt sees the
        // same chunk Write produced. A short chunk occurs only at the end of the data.
        if (!_isBaseStreamCompleted && _offset < _block.Length)
        {
          do
          {
            var delta = _block.Length - _offset;
            var readCount = BaseStream.Read(_block, _offset, delta);

            _offset += readCount;

            if (_offset == _block.Length)
              break;

            if (readCount == 0)
            {
              _isBaseStreamCompleted = true;
              break;
            }
          }
          while (true);
        }

        // Each filled block is decrypted exactly once, because _readOffset is 0 only before any of
        // its bytes have been copied out.
        if (_readOffset == 0 && _offset != 0)
        {
          if (_useSoftwareMode)
            _guardantProtection.DecryptSoft(_block, _offset, _key, _initializationVector);
          else
            _guardantProtection.Decrypt(_block, _offset, _initializationVector);
        }

        var nextBytesAmount = Math.Min(_offset - _readOffset, count);

        // The base stream has ended and the block is drained, so this returns what was gathered,
        // possibly fewer bytes than asked or 0.
        if (nextBytesAmount == 0)
          return bytesRead;

        Buffer.BlockCopy(_block, _readOffset, buffer, offset, nextBytesAmount);
        offset += nextBytesAmount;

        _readOffset += nextBytesAmount;
        bytesRead += nextBytesAmount;
        count -= nextBytesAmount;

        // The block is fully handed out, so both offsets reset and the next pass refills it.
        if (_readOffset == _offset)
        {
          _offset = 0;
          _readOffset = 0;
        }
      }

      return bytesRead;
    }

    /// <summary>
    /// This writes the held partial block to BaseStream, but BaseStream.Flush is not called. In
    /// read mode it does nothing.
    /// </summary>
    public override void Flush()
    {
      if (_mode == CryptoStreamMode.Write)
        FlushBlock();
    }

    /// <summary>
    /// Flush must run before base.Close so the last partial block is written while BaseStream is
    /// still open. Stream.Dispose also reaches this method. BaseStream itself is never closed by
    /// this class, so its owner must close it.
    /// </summary>
    public override void Close()
    {
      Flush();
      base.Close();
    }
  }
}
