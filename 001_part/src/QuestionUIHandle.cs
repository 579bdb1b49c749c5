/*
 * Popup for typing a service question or a reply. Create opens at most one panel at a time,
 * tracked by the static panel field, and passes the question id through InitData. Id 0 submits a
 * new question; any other id submits a reply under that question through QuestionDataQuery.
 */
using UnityEngine;

public class QuestionUIHandle : MonoBehaviour {

	long QuestionID;
	static dfControl QuestionUIPanel = null;
	dfTextbox QuestionInputText;
	dfControl QuestionSubmitBtn;
	dfControl QuestionCloseBtn;
	dfControl CloseBtn;
	
	void CloseQuestion()
	{
		Destroy (this.gameObject);
	}
	
	public void OnClose(dfControl control, dfMouseEventArgs args)
	{
		CloseQuestion();
	}
	
	public void OnSubmitQuestion(dfControl control, dfMouseEventArgs args)
	{
		// Empty text shows a hint and keeps the popup open. Otherwise the popup closes before the
		// request is sent.
		if (QuestionID ==0)//提交新问题
		{
			string questionText = QuestionInputText.Text;
			if (questionText.Length == 0)
			{
				CommonUtil.DisplayHint ("please_input");
				return;
			}

			//上传问题
			CloseQuestion ();
			QuestionDataQuery.SubmitQuestion (questionText);
		}
		else//提交回复问题
		{
			string questionText = QuestionInputText.Text;
			if (questionText.Length == 0)
			{
				CommonUtil.DisplayHint("please_input");
				return;
			}
			
			//上传回复
			CloseQuestion ();
			QuestionDataQuery.SubmitReply(QuestionID, questionText);
		}
	}

	// Use this for initialization
	void Start () {
		
		// Controls are found through the static panel set in Create, so Create must have run for
		// this panel.
		QuestionInputText = QuestionUIPanel.Find ("QuestionInputText") as dfTextbox;
		QuestionInputText.Text = string.Empty;
		
		QuestionSubmitBtn = QuestionUIPanel.Find ("QuestionSubmitBtn");
		QuestionCloseBtn = QuestionUIPanel.Find ("QuestionCloseBtn");
		CloseBtn = QuestionUIPanel.Find ("CloseBtn");

		QuestionSubmitBtn.Click += OnSubmitQuestion;
		QuestionCloseBtn.Click += OnClose;
		CloseBtn.Click += OnClose;
	}
	
	void OnDestroy()
	{
		// Clearing the static panel lets Create open a new popup.
		QuestionUIPanel = null;
		
		QuestionSubmitBtn.Click -= OnSubmitQuestion;
		QuestionCloseBtn.Click -= OnClose;
		CloseBtn.Click -= OnClose;
	}
	
	public static void Create(GameObject rootGo, long questionID =0)
	{
		if (QuestionUIPanel != null)
		{
			//说明已经显示，不再显示
			return;
		}
		
		QuestionUIPanel =  rootGo.GetdfControl().AddPrefab("UIPanel/MainUI/MAIN_serviceQuestionPanel");
		// ResourceManager is asked to attach this script to the panel and call InitData with the
		// id.
		ResourceManager.Instance.LoadScript (QuestionUIPanel.gameObject, "QuestionUIHandle", "InitData", new object[]{questionID});
	}
	
	public void InitData(long questionID)
	{
		QuestionID = questionID;
	}
}
