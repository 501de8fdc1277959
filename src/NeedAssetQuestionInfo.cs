/*
 * Holds the title, asset type, amount and button texts for an asset-cost question.
 */
using Server20;

public class NeedAssetQuestionInfo
{
	public string title;
	public eAssetType assetType;
	public long amount;
	public string content;
	public string cancel;
	public string ok;
}
