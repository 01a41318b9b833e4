using System;
using System.IO;
using Recar2.Protection;
using Xunit;

namespace Recar2.Tests.Recar2Protection
{
	// A licence file as LicenseHelper writes it for a dongle's key pair and as ProtectionService
	// reads it with the public key kept on the dongle.
	public class LicenceFileTests
	{
		[Fact]
		public void LicenceReadsBackOnlyWithItsDonglesPublicKey()
		{
			var keys = LicenseHelper.GenerateKeysAsXml(out var publicKey);
			LicenseHelper.GenerateKeysAsXml(out var otherPublicKey);
			var constraints = new LicenseConstraints
			{
				AppKind = ProgramKind.SDK,
				ImageProcessChannelMaxCount = 3,
				EndAllowedDate = new DateTime(2030, 1, 31)
			};

			using (var file = new MemoryStream())
			{
				LicenseHelper.SaveLicense(new NonClosingStream(file), constraints, keys, "recar-test");

				var bytes = file.ToArray();
				var read = LicenseHelper.GetLicenseConstraints(new MemoryStream(bytes), publicKey, out var header);
				Assert.Equal("recar-test", header);
				Assert.Equal(ProgramKind.SDK, read.AppKind);
				Assert.Equal(3, read.ImageProcessChannelMaxCount);
				Assert.Equal(new DateTime(2030, 1, 31), read.EndAllowedDate);

				// Another dongle's key does not open it.
				Assert.ThrowsAny<Exception>(() => LicenseHelper.GetLicenseConstraints(new MemoryStream(bytes), otherPublicKey, out _));
			}
		}

		// SaveLicense closes the stream it writes to, as a file would be.
		private sealed class NonClosingStream : Stream
		{
			private readonly Stream _inner;
			public NonClosingStream(Stream inner) { _inner = inner; }
			public override bool CanRead => false;
			public override bool CanSeek => false;
			public override bool CanWrite => true;
			public override long Length => _inner.Length;
			public override long Position { get => _inner.Position; set => throw new NotSupportedException(); }
			public override void Flush() => _inner.Flush();
			public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
			public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();
			public override void Write(byte[] buffer, int offset, int count) => _inner.Write(buffer, offset, count);
		}
	}
}
