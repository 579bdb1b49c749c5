/*
 * Plays a one-by-one reveal of the corteges received from a camp recruiting purchase. Create
 * builds the panel, keeps this component in a weak reference and calls Init. Init reads the ids
 * and schedules ShowCortege. Each ShowCortege call adds the next item and schedules itself again
 * after _showInterval. A rare item instead gets an effect, and ShowModel runs after _effectLen to
 * remove the effect and open RecruitShowUIHandle for that cortege. After the last item a tip is
 * shown, and only then does a click on the mask close the panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//阵营招将 抢购展示
public class ZhenYingZhaoJiangRushShow : MonoBehaviour
{
    enum eCtlTags
    {
        Screen,            //全局
    }

    /// <summary>
    /// A cortege whose rarity is this value or higher plays the effect.
    /// </summary>
    const int _effectRarity = 135;  //触发特效的品级
    const float _showInterval = 0.3f;
    const float _effectLen = 2.3f;
    const string _effectPath = "Effect/_UIEffects/UI_Boost_3-1";

    static WeakReference _wrInstance = null;

    Dictionary<eCtlTags, dfControl> _clickCtls = new Dictionary<eCtlTags, dfControl>();

    //展示
    dfControl _lblTip;
    dfScrollPanel _scpCortegeList;

    GameObject _effectGo;   //特效

    List<int> _cortegeList = new List<int>();   //待展示的图鉴
    /// <summary>
    /// Starts at -1 so that the first ShowCortege call advances it to index 0.
    /// </summary>
    int _shownIndex = -1;      //已经展示到的索引
    /// <summary>
    /// The mask click is ignored until this is set, which happens when the tip is shown.
    /// </summary>
    bool _cortegeShown;     //展示已经完成

    #region InitCtrl
    void Init(Dictionary<string, object> msg)
    {
        var tagPaths = new Dictionary<eCtlTags, string>
        {
            { eCtlTags.Screen,         "Mask" },
        };

        var go = gameObject;
        foreach (var kvp in tagPaths)
        {
            var ctl = go.FindCtl(kvp.Value);
            ctl.Tag = kvp.Key;
            ctl.Click += CtlClickHandler;
            _clickCtls.Add(kvp.Key, ctl);
        }

        _lblTip = go.FindCtl("UI/BottonLabel");
        _lblTip.SetVisible(false);

        _scpCortegeList = go.FindCtl("UI/CortegePanel/CortegeList") as dfScrollPanel;

        // Ids come from consecutive keys "1", "2" and so on, and the first missing key stops the
        // loop; for example, keys "1", "2" and "4" yield two ids. An empty message goes straight
        // to the tip.
        for (int i = 1; msg.ContainsKey(i.ToString()); i++)
        {
            _cortegeList.Add((msg[i.ToString()]).ToInt());
        }
        Invoke("ShowCortege", 0);
    }
    #endregion

    //展示图鉴
    public void ShowCortege()
    {
        //全部展示完成 提示点击关闭
        if (_shownIndex >= _cortegeList.Count - 1)
        {
            // The flag keeps any later calls from showing the tip again.
            if (!_cortegeShown)
            {
                _cortegeShown = true;
                _lblTip.SetVisible(true);
            }
            return;
        }
        _shownIndex++;
        var cortegeId = _cortegeList[_shownIndex];
        var cortegeInfo = CortegeProperty.GetCortegeConfig(cortegeId);

        var pch = _scpCortegeList.AddPrefab("UIPanel/HuoDong/ZhenYingZhaoJiang/CortegeScrollItem");

        var sprIcon = pch as dfSprite;
        var lblName = pch.gameObject.FindCtl("Name/Value") as dfLabel;
        CommonUtil.SetIcon(sprIcon, (int)eFeatureTableType.Cortege, cortegeId);
        lblName.SetText(CommonUtil.GetObjectName((int)eFeatureTableType.Cortege, cortegeId));
        CommonUtil.SetRewardNameColor(lblName, (int)eFeatureTableType.Cortege, cortegeId);

        if (cortegeInfo.rarity >= _effectRarity)
        {
            _effectGo = GameObjectExtensions.Create(_effectPath);
            pch.gameObject.AddChild(_effectGo);
            _effectGo.SetLocalPosition(0.15f, -0.13f);
            // This branch schedules ShowModel instead of the next ShowCortege.
            Invoke("ShowModel", _effectLen);
        }
        else
        {
            Invoke("ShowCortege", _showInterval);
        }
    }

    void ShowModel()
    {
        _effectGo.Destroy(false);
        _effectGo = null;

        // _shownIndex still points at the item that triggered the effect, because nothing advances
        // it in between.
        var cortegeId = _cortegeList[_shownIndex];
        RecruitShowUIHandle.CreateFromOther(new List<int> { cortegeId });
    }

    #region CtlClickHandler
    void CtlClickHandler(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        var tag = (eCtlTags)(int)ctl.Tag;
        CommonExtensions.Print.P(new object[] { "CtlClickHandler", tag });
        switch (tag)
        {
            case eCtlTags.Screen:
                {
                    if (!_cortegeShown)
                    {
                        return;
                    }
                    gameObject.Destroy(false);
                }
                break;
        }
    }
    #endregion

    #region ExteriorMethod

    void OnDestroy()
    {
        foreach (var ctl in _clickCtls.Values)
        {
            ctl.Click -= CtlClickHandler;
        }
    }

    public static ZhenYingZhaoJiangRushShow Instance
    {
        get { return _wrInstance.ToOrigin<ZhenYingZhaoJiangRushShow>(); }
    }

    public static void Create(GameObject rootGo, Dictionary<string, object> msg)
    {
        var parent = rootGo.GetdfControl();
        var pnl = parent.AddPrefabConcentric("UIPanel/HuoDong/ZhenYingZhaoJiang/RushShowPanel");
        _wrInstance = new WeakReference(pnl.AddComponent<ZhenYingZhaoJiangRushShow>());
        Instance.Init(msg);
    }
    #endregion
}
