using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class BinaryStorage : Singleton<BinaryStorage>
{
	public Dictionary<string, int> m_keyInt;
	public Dictionary<string, float> m_keyFloat;
	public Dictionary<string, string> m_keyString;

	public BinaryStorage()
	{
		m_keyInt = new Dictionary<string, int>();
		m_keyFloat = new Dictionary<string, float>();
		m_keyString = new Dictionary<string, string>();
		Load();
	}
	
	public void DeleteAll()
	{
		m_keyInt.Clear();
		m_keyFloat.Clear();
		m_keyString.Clear();
	}

	public void DeleteKey(string keyString)
	{
		if (m_keyInt.ContainsKey(keyString)) 
			m_keyInt.Remove(keyString);
		else if (m_keyFloat.ContainsKey(keyString)) 
			m_keyFloat.Remove(keyString);
		else if (m_keyString.ContainsKey(keyString)) 
			m_keyString.Remove(keyString);
	}

	public float GetFloat(string keyString)
	{
		return this.GetFloat(keyString, 0.0f);
	}

	public float GetFloat(string keyString, float defaultValue)
	{
		if (m_keyFloat.ContainsKey(keyString)) {
			return m_keyFloat[keyString];
		} else {
			return defaultValue;
		}
	}

	public int GetInt(string keyString)
	{
		return this.GetInt(keyString, 0);
	}

	public int GetInt(string keyString, int defaultValue)
	{
		if (m_keyInt.ContainsKey(keyString)) {
			return m_keyInt[keyString];
		} else {
			return defaultValue;
		}
	}

	public string GetString(string keyString)
	{
		return this.GetString(keyString, string.Empty);
	}

	public string GetString(string keyString, string defaultValue)
	{
		if (m_keyString.ContainsKey(keyString)) {
			return m_keyString[keyString];
		} else {
			return defaultValue;
		}
	}

	public bool IsAvailable()
	{
		return File.Exists(GetSavePath());
	}

	public bool HasKey(string keyString)
	{
		if (m_keyInt.ContainsKey(keyString)) {
			return true;
		} else if (m_keyFloat.ContainsKey(keyString)) {
			return true;
		} else if (m_keyString.ContainsKey(keyString)) {
			return true;
		}
		return false;
	}

	public void SetFloat(string keyString, float value)
	{
		if (m_keyFloat.ContainsKey(keyString)) {
			m_keyFloat[keyString] = value;
		} else {
			m_keyFloat.Add(keyString, value);
		}
	}

	public void SetInt(string keyString, int value)
	{
		if (m_keyInt.ContainsKey(keyString)) {
			m_keyInt[keyString] = value;
		} else {
			m_keyInt.Add(keyString, value);
		}
	}

	public void SetString(string keyString, string value)
	{
		if (m_keyString.ContainsKey(keyString)) {
			m_keyString[keyString] = value;
		} else {
			m_keyString.Add(keyString, value);
		}
	}

	private byte[] GetAsByteArray()
	{
		List<byte> allData = new List<byte>();

		allData.AddRange(GetBytes(m_keyInt.Count));
		foreach(var item in m_keyInt) {
			allData.AddRange(GetBytes(item.Key.Length*sizeof(char)));
			allData.AddRange(GetBytes(item.Key));
			allData.AddRange(GetBytes(item.Value));
		}

		allData.AddRange(GetBytes(m_keyFloat.Count));
		foreach(var item in m_keyFloat) {
			allData.AddRange(GetBytes(item.Key.Length*sizeof(char)));
			allData.AddRange(GetBytes(item.Key));
			allData.AddRange(GetBytes(item.Value));
		}

		allData.AddRange(GetBytes(m_keyString.Count));
		foreach(var item in m_keyString) {
			allData.AddRange(GetBytes(item.Key.Length*sizeof(char)));
			allData.AddRange(GetBytes(item.Key));
			allData.AddRange(GetBytes(item.Value.Length*sizeof(char)));
			allData.AddRange(GetBytes(item.Value));
		}

		return allData.ToArray();
	}
	
	public bool Save()
	{
		byte[] data = GetAsByteArray();
		byte[] cryptoData = EncryptData(data);
		bool saved = true;
		try {
			using (FileStream fileStream = File.Create(GetSavePath())) {
				BinaryWriter binaryStream = new BinaryWriter(fileStream);
				binaryStream.Write(cryptoData);
				fileStream.Close();
			}
		} catch (Exception e) {
			Util.DebugLog("Save failed:" + e.Message);
			saved = false;
		}
		
		try {
			using (FileStream fileStream = File.Create(GetSavePath() + "back")) {
				BinaryWriter binaryStream = new BinaryWriter(fileStream);
				binaryStream.Write(cryptoData);
				fileStream.Close();
			}
		} catch (Exception e) {
			Util.DebugLog("Save backup failed:" + e.Message);
		}

		return saved;
	}
	
	public bool Load()
	{
		if (File.Exists(GetSavePath())) {
			bool isLoadComplete = true;
			this.DeleteAll();
			try {
				using (FileStream fileStream = File.OpenRead(GetSavePath())) {
					byte[] cryptoData = new byte[fileStream.Length];
					fileStream.Read(cryptoData, 0, Convert.ToInt32(fileStream.Length));
					cryptoData = DecryptData(cryptoData);
					using (MemoryStream memStream = new MemoryStream(cryptoData)) {
						BinaryReader binaryStream = new BinaryReader(memStream);
						int intCount = binaryStream.ReadInt32();
						for (int i = 0; i < intCount; ++i) {
							int stringLength = binaryStream.ReadInt32();
							byte[] stringBytes = binaryStream.ReadBytes(stringLength);
							string key = GetString(stringBytes);
							int val = binaryStream.ReadInt32();
							m_keyInt.Add(key, val);
						}
						int floatCount = binaryStream.ReadInt32();
						for (int i = 0; i < floatCount; ++i) {
							int stringLength = binaryStream.ReadInt32();
							byte[] stringBytes = binaryStream.ReadBytes(stringLength);
							string key = GetString(stringBytes);
							byte[] floatBytes = binaryStream.ReadBytes(sizeof(float));
							float val = BitConverter.ToSingle(floatBytes, 0);
							m_keyFloat.Add(key, val);
						}
						int stringCount = binaryStream.ReadInt32();
						for (int i = 0; i < stringCount; ++i) {
							int stringLength = binaryStream.ReadInt32();
							byte[] stringBytes = binaryStream.ReadBytes(stringLength);
							string key = GetString(stringBytes);
							stringLength = binaryStream.ReadInt32();
							stringBytes = binaryStream.ReadBytes(stringLength);
							string val = GetString(stringBytes);
							m_keyString.Add(key, val);
						}
					}
					fileStream.Close();
				}					
			} catch {
				isLoadComplete = false;
				UnityEngine.Debug.LogError("Error while loading progress!");
				DeleteAll();
			}

			if (!isLoadComplete) {
				try {
					using (FileStream fileStream = File.OpenRead(GetSavePath() + "back")) {
						byte[] cryptoData = new byte[fileStream.Length];
						fileStream.Read(cryptoData, 0, Convert.ToInt32(fileStream.Length));
						cryptoData = DecryptData(cryptoData);
						using (MemoryStream memStream = new MemoryStream(cryptoData)) {
							BinaryReader binaryStream = new BinaryReader(memStream);
							int intCount = binaryStream.ReadInt32();
							for (int i = 0; i < intCount; ++i) {
								int stringLength = binaryStream.ReadInt32();
								byte[] stringBytes = binaryStream.ReadBytes(stringLength);
								string key = GetString(stringBytes);
								int val = binaryStream.ReadInt32();
								m_keyInt.Add(key, val);
							}
							int floatCount = binaryStream.ReadInt32();
							for (int i = 0; i < floatCount; ++i) {
								int stringLength = binaryStream.ReadInt32();
								byte[] stringBytes = binaryStream.ReadBytes(stringLength);
								string key = GetString(stringBytes);
								byte[] floatBytes = binaryStream.ReadBytes(sizeof(float));
								float val = BitConverter.ToSingle(floatBytes, 0);
								m_keyFloat.Add(key, val);
							}
							int stringCount = binaryStream.ReadInt32();
							for (int i = 0; i < stringCount; ++i) {
								int stringLength = binaryStream.ReadInt32();
								byte[] stringBytes = binaryStream.ReadBytes(stringLength);
								string key = GetString(stringBytes);
								stringLength = binaryStream.ReadInt32();
								stringBytes = binaryStream.ReadBytes(stringLength);
								string val = GetString(stringBytes);
								m_keyString.Add(key, val);
							}
						}
						fileStream.Close();
					}			
					isLoadComplete = true;
				} catch {
					isLoadComplete = false;
					UnityEngine.Debug.LogError("Error while loading BACKUP progress!");
					DeleteAll();
				}
			}
			return isLoadComplete;
		}
		return false;
	}

	#region Utils

	private byte[] GetBytes(int intValue)
	{
		return BitConverter.GetBytes(intValue);
	}

	private byte[] GetBytes(float floatValue)
	{
		return BitConverter.GetBytes(floatValue);
	}

	private byte[] GetBytes(string stringValue)
	{
		byte[] bytes = new byte[stringValue.Length * sizeof(char)];
		System.Buffer.BlockCopy(stringValue.ToCharArray(), 0, bytes, 0, bytes.Length);
		return bytes;
	}

	private string GetString(byte[] bytes)
	{
		char[] chars = new char[bytes.Length / sizeof(char)];
		System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
		return new string(chars);
	}

	private byte[] EncryptData(byte[] data)
	{
		SymmetricAlgorithm cryptAlgorithm = new RijndaelManaged();

		string passwordToGenerateKey = "SAVE_ENCRYPTION_KEY_PLACEHOLDER";
		byte[] salt = new byte[8];
		byte[] saltSource = Encoding.ASCII.GetBytes( passwordToGenerateKey );
		for (int i = 0, saltLength = Math.Min(saltSource.Length, salt.Length); i < saltLength; ++i)
			salt[i] = saltSource[i];
		Rfc2898DeriveBytes keyGen = new Rfc2898DeriveBytes(passwordToGenerateKey, salt);
		
		cryptAlgorithm.Key = keyGen.GetBytes(cryptAlgorithm.KeySize / 8);
		cryptAlgorithm.IV = keyGen.GetBytes(cryptAlgorithm.BlockSize / 8);
		
		ICryptoTransform encryptor = cryptAlgorithm.CreateEncryptor();
		return encryptor.TransformFinalBlock(data, 0, data.Length);
	}
	
	private byte[] DecryptData(byte[] cryptoData)
	{
		SymmetricAlgorithm cryptAlgorithm = new RijndaelManaged();

		string passwordToGenerateKey = "SAVE_ENCRYPTION_KEY_PLACEHOLDER";
		byte[] salt = new byte[8];
		byte[] saltSource = Encoding.ASCII.GetBytes( passwordToGenerateKey );
		for (int i = 0, saltLength = Math.Min(saltSource.Length, salt.Length); i < saltLength; ++i)
			salt[i] = saltSource[i];
		Rfc2898DeriveBytes keyGen = new Rfc2898DeriveBytes(passwordToGenerateKey, salt);
		
		cryptAlgorithm.Key = keyGen.GetBytes(cryptAlgorithm.KeySize / 8);
		cryptAlgorithm.IV = keyGen.GetBytes(cryptAlgorithm.BlockSize / 8);
		
		ICryptoTransform decryptor = cryptAlgorithm.CreateDecryptor();
		return decryptor.TransformFinalBlock(cryptoData, 0, cryptoData.Length);
	}

	private string GetSavePath()
	{
		string savePath = string.Empty;
		#if UNITY_WEBGL
		#else
			savePath = Application.persistentDataPath;
		#endif
		return savePath + "/hc2_save.dat";
	}
	
	[Conditional("STORAGE_DEBUG")]
	private void Log(string message)
	{
		UnityEngine.Debug.Log("[" + Time.time + "] BinaryStorage: " + message);
	}

	#endregion
}
