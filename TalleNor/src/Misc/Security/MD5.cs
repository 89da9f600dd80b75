/*
 * Collects bytes from successive Add calls into one buffer and hashes them with the platform's MD5
 * when Digest is called. Digest then empties the buffer, so the next Add starts a new message.
 * HexDigest does the same and formats the result as lowercase hex.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

namespace TalleNor.Misc.Security 
{
	public class MD5
	{
		private int _count;
		private HashAlgorithm _hash;
		private byte[] _data = new byte[] { };

		public MD5()
		{
			_hash = (HashAlgorithm)CryptoConfig.CreateFromName("MD5");
		}

		public void Add(string data)
		{
			Add(Encoding.UTF8.GetBytes(data));
		}

		public void Add(byte[] data)
		{
			if (_count == 0)
			{
				// The first array is stored by reference, not copied, so changing it before Digest
				// changes the hash.
				_data = data;
				_count = _data.Length;
				return;
			}

			byte[] tmp = _data;

			_data = new byte[_count + data.Length];
			tmp.CopyTo(_data, 0);
			data.CopyTo(_data, _count);

			_count = _data.Length;
		}

		public byte[] Digest()
		{
			byte[] hash = _hash.ComputeHash(_data);

			_data = new byte[] { };
			_count = 0;

			return hash;
		}

		public string HexDigest()
		{
			byte[] digest = Digest();

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < digest.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, so the 16-byte MD5 digest gives a
                // 32-character string.
                sb.Append(digest[i].ToString("x2"));
            }

            return sb.ToString();
		}
	}
}
