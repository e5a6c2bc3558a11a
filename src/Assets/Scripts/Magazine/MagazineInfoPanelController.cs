/*
 * Init runs Localization.Init on the panel's children and grandchildren just once; deeper
 * descendants are not reached.
 */
using UnityEngine;

public class MagazineInfoPanelController : MonoBehaviour {

	/// <summary>
	/// Makes every call after the first do nothing.
	/// </summary>
	private bool isInit = false;
	public void Init()
    {
		if (!isInit)
		{
			for (int i = 0; i < base.transform.childCount; i++)
			{
				if (base.transform.GetChild(i).GetComponent<Localization>() != null)
				{
					base.transform.GetChild(i).GetComponent<Localization>().Init();
				}
				for (int j = 0; j < base.transform.GetChild(i).childCount; j++)
				{
					if (base.transform.GetChild(i).GetChild(j).GetComponent<Localization>() != null)
					{
						base.transform.GetChild(i).GetChild(j).GetComponent<Localization>().Init();
					}
				}
			}
			isInit = true;
		}
	}
}
