/*
 * Builds and parses the text messages that two multiplayer peers exchange. Each message is the
 * numeric MessageType value, a game ping number and any payload fields, joined by "::".
 * ParseMessage splits a received string, checks the field count for its type and passes the typed
 * values to the matching GameController callback.
 */
using System;
using System.Globalization;
using UnityEngine;

public class MultiPlayerMessages
{
	/// <summary>
	/// Each entry's numeric value, 0 to 4, is sent as the first field, so both peers need the same
	/// order of entries.
	/// </summary>
	private enum MessageType
	{
		kPingMessage,
		kRandomNumberMessage,
		kGameStartMessage,
		kGameCompletedMessage,
		kGameProgressStatusMessage
	};

	public static string GetSendPingMessage(int gamePingNumber)
	{
		return "" + (int)MessageType.kPingMessage + "::" + gamePingNumber;
	}
	
	public static string GetSendRandomNumberMessage(int gamePingNumber, int randomNumber)
	{
		return "" + (int)MessageType.kRandomNumberMessage + "::" + gamePingNumber + "::" + randomNumber;
	}
	
	public static string GetGameStartMessage(int gamePingNumber, int levelNumber, int packNumber)
	{
		// For example, gamePingNumber 3, level 12 and pack 2 give "2::3::12::2".
		return "" + (int)MessageType.kGameStartMessage + "::" + gamePingNumber + "::" + levelNumber + "::" + packNumber;
	}
	
	public static string GetGameCompletedMessage(int gamePingNumber, float secondsTaken)
	{
		// Invariant culture keeps the decimal point as ".", so the parse below reads the same
		// value whatever the device locale.
		return "" + (int)MessageType.kGameCompletedMessage + "::" + gamePingNumber + "::" + secondsTaken.ToString(CultureInfo.InvariantCulture);
	}
	
	public static string GetGameProgressStatusMessage(int gamePingNumber, int progress)
	{
		return "" + (int)MessageType.kGameProgressStatusMessage + "::" + gamePingNumber + "::" + progress;
	}
	
	public static void ParseMessage(string message, GameController gameController)
	{
		Debug.Log("ParseMessage: " + message);
		// Empty fields are dropped, so "1::::5" yields the two parts "1" and "5".
		string[] parts = message.Split(new string[] { "::" }, System.StringSplitOptions.RemoveEmptyEntries);
		
		if(parts.Length > 0)
		{
			// Convert.ToInt32 throws on a non-numeric first field; an unknown numeric type matches
			// no case and the message is ignored.
			MessageType messageType = (MessageType)Convert.ToInt32(parts[0]);
			Debug.Log("ParseMessage: messageType: " + messageType);
			switch(messageType)
			{
				case MessageType.kPingMessage:
				{
					// Each case acts only when the field count matches its builder exactly;
					// messages with missing or extra fields are dropped silently.
					if(parts.Length == 2)
					{
						int gamePingNumber = Convert.ToInt32(parts[1]);
						gameController.OnMultiPlayerGamePingMessage(gamePingNumber);
					}
				}
				break;

				case MessageType.kRandomNumberMessage:
				{
					if(parts.Length == 3)
					{
						int gamePingNumber = Convert.ToInt32(parts[1]);
						int randomNumber = Convert.ToInt32(parts[2]);
						gameController.OnMultiPlayerRandomNumberMessage(gamePingNumber, randomNumber);
					}
				}
				break;
				
				case MessageType.kGameStartMessage:
				{
					if(parts.Length == 4)
					{
						int gamePingNumber = Convert.ToInt32(parts[1]);
						int levelNumber = Convert.ToInt32(parts[2]);
						int packNumber = Convert.ToInt32(parts[3]);
						gameController.OnMultiPlayerGameStartMessage(gamePingNumber, levelNumber, packNumber);
					}
				}
				break;
				
				case MessageType.kGameCompletedMessage:
				{
					if(parts.Length == 3)
					{
						int gamePingNumber = Convert.ToInt32(parts[1]);
						float secondsTaken = (float)Convert.ToDouble(parts[2], CultureInfo.InvariantCulture);
						gameController.OnMultiPlayerGameCompletedMessage(gamePingNumber, secondsTaken);
					}
				}
				break;
				
				case MessageType.kGameProgressStatusMessage:
				{
					if(parts.Length == 3)
					{
						int gamePingNumber = Convert.ToInt32(parts[1]);
						int progress = Convert.ToInt32(parts[2]);
						gameController.OnMultiPlayerGameProgressStatusMessage(gamePingNumber, progress);
					}
				}
				break;		
			}
		}
	}	
};
