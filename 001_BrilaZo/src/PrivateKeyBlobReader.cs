/*
 * Parses an RSA key blob in the CryptoAPI layout, read from a file or a byte array, and exposes it
 * as RSAParameters. Both constructors pass a BinaryReader to ReadPrivateBlob and throw
 * InvalidOperationException when it returns false. The blob stores its header fields and key
 * numbers little-endian, and each number is reversed into the big-endian order that RSAParameters
 * uses. A public blob fills only the exponent and modulus; a private blob also fills the CRT
 * values and the private exponent.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

public class PrivateKeyBlobReader {
	private const uint MAGIC_PRIVATE = 0x32415352; //RSA2
	private const uint MAGIC_PUBLIC = 0x31415352;  //RSA1

	private const byte PRIVATEKEYBLOB = 0x7;
	private const byte PUBLICKEYBLOB = 0x6;

	private const byte CUR_BLOB_VERSION = 0x2;
	
	private const uint CALG_RSA_SIGN = 0x2400;
	private const uint CALG_RSA_KEYX = 0xA400;
	
	byte[] modulus;
	byte[] exponent;
	
	/// <summary>
	/// Private values: d is modulusLength bytes and the others are halfModulusLength bytes each.
	/// All of them stay null for a public blob.
	/// </summary>
	byte[] p;
	byte[] q;
	byte[] dp;
	byte[] dq;
	byte[] invq;
	byte[] d;
	
	
	BlobHeader blobheader;
	KeyHeader rsablobheader;

	/// <summary>
	/// Throws FileNotFoundException for a missing file, and InvalidOperationException for content
	/// that fails validation.
	/// </summary>
	public PrivateKeyBlobReader( string fileName ) {
		if( !File.Exists( fileName ) ) {
			throw new FileNotFoundException( fileName );
		}
		
		using( FileStream fileStream=new FileStream( fileName, FileMode.Open, FileAccess.Read ) ) {
			using( BinaryReader binaryReader=new BinaryReader( fileStream ) ) {
				if( !this.ReadPrivateBlob( binaryReader ) ) {
					throw new InvalidOperationException();
				}
			}
		}
	}
	
	public PrivateKeyBlobReader( byte[] keyBlob ) {
		using( MemoryStream memoryStream=new MemoryStream( keyBlob ) ) {
			using( BinaryReader binaryReader=new BinaryReader( memoryStream ) ) {
				if( !this.ReadPrivateBlob( binaryReader ) ) {
					throw new InvalidOperationException();
				}
			}
		}
	}
	
	/// <summary>
	/// Reads the header fields in stored order (type, version, reserved, algorithm, magic) and
	/// returns false at the first mismatch. A read past the end of the stream throws, and the catch
	/// turns that into false.
	/// </summary>
	private bool ReadPrivateBlob( BinaryReader reader ) {
		try {
			this.blobheader.blobType = reader.ReadByte();
			
			if( this.blobheader.blobType != PUBLICKEYBLOB && this.blobheader.blobType != PRIVATEKEYBLOB ) {
				// When the first byte is not a blob type, the type is read again at offset 12, so
				// a blob preceded by a 12-byte prefix is also accepted. Reading then continues
				// from offset 13.
				reader.BaseStream.Seek( 12, SeekOrigin.Begin );
				
				this.blobheader.blobType = reader.ReadByte();
				
				if( this.blobheader.blobType != PUBLICKEYBLOB && this.blobheader.blobType != PRIVATEKEYBLOB ) {
					return false;
				}
			}
			
			this.blobheader.blobVersion = reader.ReadByte();

			if( this.blobheader.blobVersion != CUR_BLOB_VERSION ) {
				return false;
			}
			
			this.blobheader.reserved = reader.ReadUInt16();

			if( this.blobheader.reserved != 0 ) {
				return false;
			}

			this.blobheader.algorithmId = reader.ReadUInt32();

			if( this.blobheader.algorithmId != CALG_RSA_SIGN && this.blobheader.algorithmId != CALG_RSA_KEYX ) {
				return false;
			}
			
			this.rsablobheader.keyMagic = reader.ReadUInt32();

			if( this.rsablobheader.keyMagic != MAGIC_PRIVATE && this.rsablobheader.keyMagic != MAGIC_PUBLIC ) {
				return false;
			}
			
			this.rsablobheader.bitLength = reader.ReadInt32();
			this.rsablobheader.exponent = reader.ReadUInt32();
			// BitConverter gives the bytes in machine order, and reversing them here gives
			// big-endian on a little-endian machine. For example, 65537 becomes 00 01 00 01.
			this.exponent = BitConverter.GetBytes( this.rsablobheader.exponent );	
			Array.Reverse( this.exponent );

			// For a 1024-bit key: the modulus and d are 128 bytes, and p, q, dp, dq and invq are
			// 64 bytes each.
			int halfModulusLength = this.rsablobheader.bitLength / 16;
			int modulusLength = this.rsablobheader.bitLength / 8;
			
			this.modulus = reader.ReadBytes( modulusLength ); 
			
			Array.Reverse( this.modulus );

			// A public blob ends after the modulus.
			if( this.blobheader.blobType == PUBLICKEYBLOB ) {
				return true;
			}
			
			// The private values must appear in this order: p, q, dp, dq, invq, d.
			if( !this.readRSAKeyBlob( ref this.p, reader, halfModulusLength ) ){
				return false;
			}
			
			if( !this.readRSAKeyBlob( ref this.q, reader, halfModulusLength ) ){
				return false;
			}
			
			if( !this.readRSAKeyBlob( ref this.dp, reader, halfModulusLength ) ){
				return false;
			}
			
			if( !this.readRSAKeyBlob( ref this.dq, reader, halfModulusLength ) ){
				return false;
			}
			
			if( !this.readRSAKeyBlob( ref this.invq, reader, halfModulusLength ) ){
				return false;
			}
			
			if( !this.readRSAKeyBlob( ref this.d, reader, modulusLength ) ){
				return false;
			}
			
			return true;
		}
		catch ( Exception ) {
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns false when the stream holds fewer than length bytes; value is then left as the
	/// shorter array that was read.
	/// </summary>
	private bool readRSAKeyBlob( ref byte[] value, BinaryReader reader, int length ) {
		value = reader.ReadBytes( length );

		if ( value.Length != length ) {
			return false;
		}
				
		Array.Reverse( value );
				
		return true;
	}
	
	/// <summary>
	/// Fields that were not read, such as the private values of a public blob, are passed through
	/// as null.
	/// </summary>
	public RSAParameters ToRsaParameters() {
		RSAParameters rsaParameters=new RSAParameters();
		
		rsaParameters.Exponent = this.exponent;
		rsaParameters.Modulus = this.modulus;
		rsaParameters.P = this.p;
		rsaParameters.Q = this.q;
		rsaParameters.DP = this.dp;
		rsaParameters.DQ = this.dq;
		rsaParameters.InverseQ = this.invq;
		rsaParameters.D = this.d;
		
		return rsaParameters;
	}

	/// <summary>
	/// Filled field by field from the reader rather than marshalled; the field order follows the
	/// header layout in the blob.
	/// </summary>
	[ StructLayout ( LayoutKind.Sequential, Pack=1 ) ]
	private struct BlobHeader {
		public byte blobType;
		public byte blobVersion;
		public ushort reserved;
		public uint algorithmId;
	}

	[ StructLayout ( LayoutKind.Sequential, Pack=1 ) ]
	private struct KeyHeader {
		public uint keyMagic;
		public int bitLength;
		public uint exponent;
	}

	private enum KeyBlobType : byte {
		Simple   = 0x01,
		Public = 0x06,
		Private = 0x07,
		PlainText =  0x08,
		Opaque =  0x09,
		Extended10 =  0x0A,
		Extended11 = 0x0B,
	}
}
