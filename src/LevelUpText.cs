/*
 * Fills a panel's title and subtitle texts once on Awake, using localized values looked up from
 * the configured keys.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class LevelUpText : BaseBehaviour {
	#region Private variables
	private Text FatText;
	private Text SmallText;
	#endregion
	
	#region Serializable variables
	[SerializeField]
	private string FatTextKey;
	[SerializeField]
	private string SmallTextKey;
	#endregion
	#region MonoBehaviour methods
	protected override void Awake () {
		base.Awake();
		
		// An empty key skips that text, so the child path is only looked up when its key is set.
		if(FatTextKey != string.Empty){
			FatText = transform.Find("Panel/FatText").GetComponent<Text>();
			
			FatText.text = LanguageManager.Instance.GetTextValue(FatTextKey);
		}	
		if(SmallTextKey != string.Empty){
			SmallText = transform.Find("Panel/SmallText").GetComponent<Text>();
			
			SmallText.text = LanguageManager.Instance.GetTextValue(SmallTextKey);
		}
	}
	#endregion
}
