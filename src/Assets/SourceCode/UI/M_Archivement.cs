/*
 * Fills and refreshes the achievement window's scrolling grid. The first Show clears the grid and
 * adds one pooled item per achievement 0.1 s later; later Shows only refresh the items already
 * built, and both paths end by resetting the scroll position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Archivement : MonoBehaviour
{
	public UIPanel panel;
	public UIGrid grid;
	public UILabel title;
	private SpringPanel springPanel;
	private bool inited = false;

	private List<PoolingObjectInfo> poolingList = new List<PoolingObjectInfo>();
	private List<ArchivementItem> archivementList = new List<ArchivementItem>();

    public void Show()
    {
		// Draws the list panel just above this window's own panel.
		this.panel.depth = this.GetComponent<UIPanel>().depth + 1;
		
        Util.SetTitleFont(this.title);

		this.title.text = Locale.Text("업적");
		
		if(!inited)
		{
			inited = true;
			Util.DestroyChild(this.grid.gameObject, true);
			this.Invoke("AddItem", 0.1f);
		}
		else
			UpdateItem();
	}

	private void AddItem()
	{
		List<ArchivementInfo> source = new List<ArchivementInfo>();
		// Builds a fixed list of twelve entries, with entry 11 placed between entries 7 and 8, so
		// the data list needs at least twelve items.
		List<ArchivementInfo> data = Singleton<DataManager>.Instance.userData.archivementData.list;

		source.Add(data[0]);
		source.Add(data[1]);
		source.Add(data[2]);
		source.Add(data[3]);
		source.Add(data[4]);
		source.Add(data[5]);
		source.Add(data[6]);
		source.Add(data[7]);
		source.Add(data[11]);
		source.Add(data[8]);
		source.Add(data[9]);
		source.Add(data[10]);

		for(int i = 0; i < source.Count; ++i)
		{
			ArchivementInfo archivement = source[i];

			var item = SingletonMono<PoolingManager>.Instance.GetPoolingObject(eGamePrefabType.UI, "ArchivementItem");
			item.SetParent(this.grid.transform);
			
			ArchivementItem script = item.go.GetComponent<ArchivementItem>();
			script.Init(archivement);

			this.archivementList.Add(script);
			this.poolingList.Add(item);
		}
		
		ResetView();
	}

	private void UpdateItem()
	{
		for(int i = 0; i < archivementList.Count; ++i)
		{
			ArchivementItem item = archivementList[i];
			item.UpdateInfo();
		}

		ResetView();
	}

	private void ResetView()
	{
		this.grid.Reposition();
		this.panel.transform.localPosition = new Vector3(0, -261.4f, 0);
		this.panel.clipOffset = new Vector2(0,-126.9f);
		
			
		// Finds the spring once and stops it, so its target is the reset position and it does not
		// pull the view elsewhere.
		if(this.springPanel == null)
			this.springPanel = this.panel.transform.GetComponent<SpringPanel>();

		if(this.springPanel)
		{
			this.springPanel.StopAllCoroutines();
			this.springPanel.target = this.panel.transform.localPosition;
		}
	}
}
