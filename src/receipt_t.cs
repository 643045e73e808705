/*
 * Holds one purchase's transaction id, product id and an end status integer.
 */
using UnityEngine;

/**
 *	Debug用として使えるかも
 *
 *	現在StoreReceiptJSON.cs(?)に書いている読み込む情報をプロダクト受け渡して上げながら利用して書いた方が良い。
 *	android側に干渉している部分に処理を挟み込んだ方が良い、そうすれば、受け渡した文字から処理する部分に触らもなくていい(移植性の向上)
 */
public class receipt_t : IDataPool
{
	public string transaction_id;
	public string product_id;
	public int end_status;
}
