// Local stand-in for DPAPI (System.Security.Cryptography.ProtectedData), which runs only on
// Windows: data is encrypted with AES-GCM under a random key kept in a file that only the current
// user can read (~/.local/share/dpapi-standin.key); the optional entropy is authenticated with it.

namespace System.Security.Cryptography;

public enum DataProtectionScope { CurrentUser, LocalMachine }

public static class ProtectedData
{
	private static byte[] Key(DataProtectionScope scope)
	{
		var folder = Environment.GetFolderPath(scope == DataProtectionScope.CurrentUser ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolderOption.Create);
		var path = Path.Combine(folder, "dpapi-standin.key");
		if (!File.Exists(path))
		{
			using var file = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None);
			if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite);
			file.Write(RandomNumberGenerator.GetBytes(32));
		}
		return File.ReadAllBytes(path);
	}

	public static byte[] Protect(byte[] userData, byte[] optionalEntropy, DataProtectionScope scope)
	{
		var nonce = RandomNumberGenerator.GetBytes(AesGcm.NonceByteSizes.MaxSize);
		var result = new byte[nonce.Length + AesGcm.TagByteSizes.MaxSize + userData.Length];
		using var aes = new AesGcm(Key(scope), AesGcm.TagByteSizes.MaxSize);
		aes.Encrypt(nonce, userData, result.AsSpan(nonce.Length + AesGcm.TagByteSizes.MaxSize), result.AsSpan(nonce.Length, AesGcm.TagByteSizes.MaxSize), optionalEntropy);
		nonce.CopyTo(result, 0);
		return result;
	}

	/// <summary>Throws CryptographicException for data that was not protected with this user's key.</summary>
	public static byte[] Unprotect(byte[] encryptedData, byte[] optionalEntropy, DataProtectionScope scope)
	{
		int nonceSize = AesGcm.NonceByteSizes.MaxSize, tagSize = AesGcm.TagByteSizes.MaxSize;
		if (encryptedData.Length < nonceSize + tagSize) throw new CryptographicException("The data is not protected data.");
		var result = new byte[encryptedData.Length - nonceSize - tagSize];
		using var aes = new AesGcm(Key(scope), tagSize);
		aes.Decrypt(encryptedData.AsSpan(0, nonceSize), encryptedData.AsSpan(nonceSize + tagSize), encryptedData.AsSpan(nonceSize, tagSize), result, optionalEntropy);
		return result;
	}
}
