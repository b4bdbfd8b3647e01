/*
 * Manages UI panels as a stack of open panels plus a cache keyed by name. Pushing by name pauses
 * the current top (unless overlaid) and enters the new panel. Popping exits the top panel and
 * resumes the one beneath. Each panel is loaded from Resources/Prefabs/UI/Panel once, placed under
 * the MainCanvas-tagged object and reused on later requests.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {

	public static UIManager Instance;
	private Dictionary<string, PanelBase> allPanels;
	private Stack<PanelBase> panelStack;

	public GameObject canvas { get; set; }

	/// <summary>
	/// 退出米粒支付界面
	/// </summary>
	public void exit_button_milipay()
	{
		LorbetraPay.Instance.u3dToJava_exit ();
	}


	void Awake () 
	{
		Instance = this;
		allPanels = new Dictionary<string, PanelBase> ();
		panelStack = new Stack<PanelBase> ();
		canvas = GameObject.FindGameObjectWithTag ("MainCanvas");
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// 从已创建的字典里取出预制体脚本
	/// </summary>
	/// <returns>The panel.</returns>
	private PanelBase GetPanel(string name)
	{
		if (!allPanels.ContainsKey (name)) 
		{
			// Only the first request for a name loads and instantiates the prefab; later calls
			// return the cached PanelBase.
			GameObject go=InstantiatePrefab("Prefabs/UI/Panel/"+name,canvas.transform);
			allPanels.Add (name, go.GetComponent<PanelBase> ());
		}
		return allPanels[name];
	}

	public void PushPanel(PanelBase pb)
	{
		// This overload only records the panel; it calls none of OnPause, OnEnter or OnResume.
		panelStack.Push (pb);
	}

	public void PushPanel(string name)
	{
		if (panelStack.Count > 0) 
		{
			PanelBase topPanel=panelStack.Peek ();
			topPanel.OnPause ();
		}
		//再压入栈
		PanelBase panel=GetPanel (name);
		panelStack.Push (panel);
		panel.OnEnter ();
	}

	public void PushPanel(string name,bool overLay)
	{
		// With overLay true the panel beneath stays unpaused, so both run at once.
		if (!overLay) 
		{
			if (panelStack.Count > 0) 
			{
				PanelBase topPanel=panelStack.Peek ();
				topPanel.OnPause ();
			}
		}
		PanelBase panel=GetPanel (name);
		panelStack.Push (panel);
		panel.OnEnter ();

	}
	
	public void PopPanel()
	{
		//1.如果没有页面，则直接返回
		if(panelStack.Count==0)
			return;
		//2.出栈上层界面
		PanelBase topPanel=panelStack.Pop();
		topPanel.OnExit();
		//3.恢复下层界面
		if(panelStack.Count>0)
		{
			PanelBase panel=panelStack.Peek();
			panel.OnResume();
		}
	}

	/// <summary>
	/// 根据路径实例化预制体
	/// </summary>
	/// <returns>The prefab.</returns>
	/// <param name="path">Path.</param>
	public GameObject InstantiatePrefab(string path, Transform parent)
	{
		UnityEngine.Object pfb = Resources.Load(path);
		// Resources.Load returns null for a path that does not resolve; the path is logged and
		// null is returned to the caller.
		if (pfb == null)
		{
			Debug.Log(path+"路径错误！");
			return null;
		}
		GameObject go = GameObject.Instantiate(pfb, parent) as GameObject;
		return go;

	}

	public bool IsOnlyPanel()
	{
		// True only when exactly one panel is on the stack.
		if (panelStack.Count == 1) 
		{
			return true;
		}
		return false;
	}
}
