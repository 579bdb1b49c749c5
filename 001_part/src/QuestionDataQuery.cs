/*
 * Sends customer-service question requests and keeps a local cache of questions and replies in
 * step with the server's list. Each send first calls InitQuery, which registers the three response
 * handlers once, tracked by a static flag, until UnInitQuery removes them. OnRecvQuestionList
 * compares each received question with the cached entries and rebuilds any that are new or have
 * gained replies. It saves the cache only when something changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestionDataQuery
{
	private static bool HasRegistered = false;
	
	/// <summary>
	/// Requests the full question list with flag 0; the answer arrives through OnRecvQuestionList.
	/// </summary>
	public static void QueryQuestion()
	{
		InitQuery ();
		
		Dictionary<string, object> subMsg = new Dictionary<string,object> ();
		subMsg.Add ("flag", 0);
		Network.SendCommonMsg ((eMsgEventID)1891, subMsg);
	}
	
	/// <summary>
	/// Shows a wait hint, then sends the new question text.
	/// </summary>
	public static void SubmitQuestion(string questionString)
	{
		InitQuery();
		CommonUtil.DisplayHint("submit_please_wait");
		
		Dictionary<string,object> subMsg = new Dictionary<string, object>();
		subMsg.Add("content", questionString);
		Network.SendCommonMsg((eMsgEventID)1892, subMsg);
	}
	
	/// <summary>
	/// Sends a reply under an existing question, identified by p_id.
	/// </summary>
	public static void SubmitReply(long questionID, string questionString)
	{
		InitQuery();
		CommonUtil.DisplayHint("submit_please_wait");
		
		Dictionary<string,object> subMsg = new Dictionary<string, object>();
		subMsg.Add("p_id", questionID);
		subMsg.Add("content", questionString);
		Network.SendCommonMsg((eMsgEventID)1893, subMsg);
	}

	/// <summary>
	/// Compares total reply counts across all asks, not ask by ask. Example: cached asks with 1 and
	/// 2 replies total 3; incoming detail totalling 4 returns true, while 3 or fewer returns false.
	/// </summary>
	static bool CheckNewReply(List<QuestionData> dataList, Dictionary<string,object> questionDetail)
	{
		int replyNum1 = 0;
		int replyNum2 = 0;
		for (int i=0; i<dataList.Count; ++i)
		{
			replyNum1 += dataList[i].ReplyList.Count;
		}
		
		foreach (KeyValuePair<string, object> kvpPair in questionDetail)
		{			
			//每个问题
			Dictionary<string, object> problemData = kvpPair.Value as Dictionary<string, object>;
			Dictionary<string, object> replies = problemData ["replies"] as Dictionary<string, object>;
			replyNum2 += replies.Count;
		}
		
		return replyNum2 > replyNum1;
	}
	
	/// <summary>
	/// Returns true when no cached entry has this id, so an unseen question always counts as new.
	/// Otherwise the first matching entry decides through the reply count comparison.
	/// </summary>
	static bool CheckNewQuestion(emailDataList dataList, long questionID, Dictionary<string, object> questionDetail)
	{
		List<emailData> myEmailDataList = dataList.myEmailDataList;
		for (int i=0; i<myEmailDataList.Count; ++i)
		{
			if (myEmailDataList[i].emailId == questionID)
			{
				return CheckNewReply(myEmailDataList[i].questionList, questionDetail);
			}
		}
		return true;
	}
	
	/// <summary>
	/// Reads the cache without allocating and replaces a null list with an empty one, so callers
	/// can iterate it.
	/// </summary>
	static emailDataList ReadMailFromCache()
	{				
		emailDataList tempMailDataList = null;
		tempMailDataList = emailDataList.ReadEmail (false);
		if (tempMailDataList.myEmailDataList == null) 
		{
			tempMailDataList.myEmailDataList = new List<emailData>();
		}
		
		return tempMailDataList;
	}

	static void WriteMailToCache(emailDataList mailDataList)
	{
		emailDataList.SaveEmail (mailDataList);
	}
	
	/// <summary>
	/// Builds one cached entry: each detail item becomes a QuestionData holding its ask text and
	/// its replies, built from id, user_point and content. The remaining emailData arguments are
	/// fixed values.
	/// </summary>
	static emailData CreateMailData(long questionID, long createTime, Dictionary<string,object> questionDetail)
	{
		List<QuestionData> questionList = new List<QuestionData>();
		
		//问题详情
		foreach (KeyValuePair<string, object> kvpPair in questionDetail)
		{			
			//每个问题
			Dictionary<string, object> problemData = kvpPair.Value as Dictionary<string, object>;
			string content = problemData["ask"].ToString();
			Dictionary<string, object> replies = problemData ["replies"] as Dictionary<string, object>;
			
			//回复列表单独处理
			QuestionData questionData = new QuestionData (content, new List<ReplyData>());
			questionList.Add(questionData);			
			// Index of the item just added, so its replies attach to it.
			int curQuestionIndex = questionList.Count - 1;
			
			foreach (KeyValuePair<string, object> kvpPair2 in replies)
			{
				//每个回复
				Dictionary<string,object> replyInfo = kvpPair2.Value as Dictionary<string,object>;
				int replyID = System.Convert.ToInt32 (replyInfo ["id"]);
				int userPoint = System.Convert.ToInt32 (replyInfo ["user_point"]);
				string replyString = replyInfo ["content"].ToString ();
				
				questionList[curQuestionIndex].ReplyList.Add (new ReplyData(replyID, userPoint, replyString));
			}
			
		}		
		
		emailData newEmailData = new emailData(questionID, string.Empty,
			null, questionList, "2", createTime, 0, 0, false);
		return newEmailData;
	}
	
	static void OnRecvQuestionList(Dictionary<string, object> msg)
	{		
		// response_type must be a numeric string here. int.Parse throws on other text, and the
		// as-cast yields null for a non-string value. Only 0 is processed.
		int region_type = int.Parse (msg ["response_type"] as string);
		if (region_type == 0)
		{
			//问题列表
			bool hasNewQuestion = false;
			emailDataList tempMailDataList = emailDataList.ReadEmail (true/*为新的问题列表申请空间*/);
			
			Dictionary<string, object> problemList = msg ["problem_list"] as Dictionary<string, object>;
			foreach (KeyValuePair<string, object> kvpPair in problemList)
			{
				Dictionary<string, object> problemData = kvpPair.Value as Dictionary<string, object>;
				Dictionary<string, object> problemList2 = problemData ["problem"] as Dictionary<string, object>;
				Dictionary<string, object> problemList3 = problemData ["detail"] as Dictionary<string, object>;
				long questionID = System.Convert.ToInt64 (problemList2 ["id"]);
				long createTime = System.Convert.ToInt64 (problemList2 ["create_at"]);
				// For a new or changed question, the first cached entry with the same id is
				// removed and the rebuilt one is appended. A changed question therefore moves to
				// the end of the list.
				if (CheckNewQuestion(tempMailDataList, questionID, problemList3))
				{
					for (int i=0; i<tempMailDataList.myEmailDataList.Count; ++i)
					{
						if (tempMailDataList.myEmailDataList[i].emailId == questionID)
						{
							tempMailDataList.myEmailDataList.RemoveAt(i);
							break;
						}
					}
						
					emailData newEmailData = CreateMailData(questionID, createTime, problemList3);
					tempMailDataList.myEmailDataList.Add (newEmailData);
					hasNewQuestion = true;
				}
			}
		
			// The cache is written only when at least one entry was added or replaced.
			if (hasNewQuestion)
			{
				WriteMailToCache (tempMailDataList);
			}
		}
	}
	
	static void OnRecvSubmitResult(Dictionary<string, object> msg)
	{
		int region_type = int.Parse(msg["response_type"] as string);
		if (region_type == 270)
		{
		}
	}
	
	static void OnRecvReplyResult(Dictionary<string, object> msg)
	{
		int region_type = int.Parse(msg["response_type"] as string);
		if (region_type == 273)
		{
		}
	}

	//反注册
	public static void UnInitQuery()
	{
		// Unregisters only when registered, then clears the flag so the next send registers again.
		if (HasRegistered)
		{
			MsgHandler.UnRegistRequestFun((eMsgRequestType)134, OnRecvQuestionList);
			MsgHandler.UnRegistRequestFun((eMsgRequestType)135, OnRecvSubmitResult);
			MsgHandler.UnRegistRequestFun((eMsgRequestType)136, OnRecvReplyResult);
			HasRegistered = false;
		}
	}
	
	static void InitQuery()
	{
		// The guard keeps each handler registered once, however many sends occur.
		if ( ! HasRegistered )
		{
			MsgHandler.RegistRequestFun((eMsgRequestType)134, OnRecvQuestionList);
			MsgHandler.RegistRequestFun((eMsgRequestType)135, OnRecvSubmitResult);
			MsgHandler.RegistRequestFun((eMsgRequestType)136, OnRecvReplyResult);
			HasRegistered = true;
		}
	}
}
