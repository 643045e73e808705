/*
 * Builds and opens a mailto link for a support inquiry. Client text 143 overrides the recipient
 * (from its title) and subject (from its message), and client text 144 overrides the body. The
 * body's placeholders are replaced with player name, invite code, device, app version, OS and
 * network state, each followed by a newline. Recipient, subject and body are percent-encoded
 * separately before Application.OpenURL opens the link.
 */
using UnityEngine;
using System;

/// <summary>
/// お問い合わせ は政策.
/// </summary>
public class InquiryAndPolicy : MonoBehaviour {

	/// <summary>
	/// Inquirys the mail create.
	/// </summary>
	public static void CreateInquiryMail() {
		//  送信先
		string TargetMailAddress = "example@example.com";
		//  件名
		string Subject = "DragonBreakers お問い合わせ";
		//  本文
		string MessageBody = "【プレイヤー名】$PLAYERNAME$"
			+ "【あなたのID】$CODE$"
			+ "【ご使用の機種】$DEVICEINFO$"
			+ "【アプリバージョン】$VERSION$"
			+ "【ご使用のOSバージョン】$OSVERSION$"
			+ "【通信状況】$NETWORKSTATUS$"
			+ "【お問い合わせ内容】";

		//  サーバーからデータを取得
		staticdata.clientText sdClient = EVVELIA.dd_DataPool.root.GetSDClientTextData(143);

		if(sdClient != null) {
			// The title field holds the recipient here, not a heading.
			TargetMailAddress = sdClient.title;
			Subject = sdClient.message;
		}

		sdClient = EVVELIA.dd_DataPool.root.GetSDClientTextData(144);

		if(sdClient != null) {
			MessageBody = sdClient.message;
		}
		
		//  機種名
		//(iOSはこれでいいはず)
		string deviceName = SystemInfo.deviceModel;
		
		//  PC名
		string pcName = DATAPOOL.root.pc != null ? DATAPOOL.root.pc.name : "";
		
		//  機内方向のエンターのコード
		string enter = "\n";
		
		//  ネットワークの通信状態（Wi-Fi or 3G/LTE）
		string networkStatus = "";
		switch (Application.internetReachability) {
		case NetworkReachability.NotReachable:
			// When no network is reachable, the combined label is written instead of a single
			// type.
			networkStatus = "Wi-Fi or 3G/LTE";
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			networkStatus = "3G/LTE";
			break;
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			networkStatus = "Wi-Fi";
			break;
		}
		
		//  変数を置き換え
		MessageBody = MessageBody.Replace("$PLAYERNAME$", pcName + enter);
		// Without player data the code line is just a newline.
		MessageBody = MessageBody.Replace("$CODE$", (DATAPOOL.root.pc != null ? "" + DATAPOOL.root.pc.invite_code : "") + enter);
		MessageBody = MessageBody.Replace("$DEVICEINFO$", deviceName + enter);
		MessageBody = MessageBody.Replace("$VERSION$", DATAPOOL.root.appver + enter);
		MessageBody = MessageBody.Replace("$OSVERSION$", SystemInfo.operatingSystem + enter);
		MessageBody = MessageBody.Replace("$NETWORKSTATUS$", networkStatus + enter);
		
		//  無駄に改行しておく
		MessageBody += enter;
		
		//  日本語のエンコードを行う
		TargetMailAddress = Uri.EscapeDataString(TargetMailAddress);
		// EscapeDataString encodes spaces, newlines and Japanese text, e.g. a newline becomes %0A,
		// so each part stays intact inside the mailto query.
		Subject = Uri.EscapeDataString(Subject);
		MessageBody = Uri.EscapeDataString(MessageBody);
		Application.OpenURL("mailto:" + TargetMailAddress + "?subject=" + Subject + "&body=" + MessageBody);
	}
}
