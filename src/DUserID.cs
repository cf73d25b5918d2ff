/*
 * Keeps the stored user ID file in step with OVal.userId. If no file exists, the current ID is
 * written. If the stored ID differs, the ExVarPath file is deleted and the new ID is saved.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
public class DUserID {
	public DUserID() {
		if(File.Exists(OVal.userIDPath) == false) {
			List<byte> userID = new List<byte>();
			OWriteData.writeString(userID, OVal.userId);
			OWriteData.writeFile(userID.ToArray(), OVal.userIDPath);
		}else {
			OReadData read = new OReadData(OVal.userIDPath);
			string old = read.ReadString();
			if(old.Equals(OVal.userId) == false) {
				if(File.Exists(OVal.ExVarPath) == true) {
					File.Delete(OVal.ExVarPath);
				}
				SaveData(OVal.userId);
			}
		}
	}
	/// <summary>
	/// Rewrites the ID file only when it already exists; otherwise it just prints the missing path.
	/// </summary>
	private void SaveData(string userId) {
		if(File.Exists(OVal.userIDPath) == true) {
			File.Delete(OVal.userIDPath);
			List<byte> userID = new List<byte>();
			OWriteData.writeString(userID, userId);
			OWriteData.writeFile(userID.ToArray(), OVal.userIDPath);
		}else {
			OVal.print(OVal.userIDPath + "  不存在");
		}
	}
}
