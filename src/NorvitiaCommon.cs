/*
 * Shared constants for account and save requests: numbered request kinds, request field names and
 * single-character keys.
 */
using UnityEngine;

public class NorvitiaCommon
{
	/// <summary>
	/// The values are fixed explicitly, so reordering members leaves each request's number
	/// unchanged.
	/// </summary>
	public enum RequestType
	{
		None = 0,
		GetSave = 1,
		RegisterNewUser = 2,
		SetSave = 3,
		GetSavenumber = 4,
		RetrievePwd = 5,
		LoginWithPwd = 6,
		DeleteAccount = 7,
		ResetProgress = 8,
		CheckDeviceId = 9,
		CheckAccountActive = 10,
		RemoveDevice = 11,
	}

	public const string KeyNameReqType = "ReqType";
	public const string KeyNameReqData = "ReqData";
	public const string KeyNameGid = "Gid";
	public const string KeyNameDid2 = "Did2";
	public const string KeyNamePid = "Pid";
	public const string KeyNameAccessKey = "AccessKey";
	public const string KeyNameEmail = "Email";
	public const string KeyNamePwd = "Pwd";
	public const string KeyNameDeviceId = "DeviceID";
	public const string KeyNameSavenumber = "SNumber";

	public const char AccessObjectKey = 'e';
	public const char EmailKey = 'x';
	public const char PwdKey = 'I';
	public const char DeviceIdKey = 'U';
}
