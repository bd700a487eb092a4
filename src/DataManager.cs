/*
 * Stores and reads per-player leaderboard records for two game modes, a level table and a survival
 * table, through the Bmob cloud SDK. The instance whose Awake runs last becomes the static
 * Instance, and Start fetches the BmobUnity component that every request goes through, so no
 * request may be issued before Start has run. Each public method sends an asynchronous request and
 * reports back by filling fields on a caller-supplied callback object and, on most paths, raising
 * one of its events. LevelModel and SurvivalModel map their properties to the remote column names
 * that the queries filter and sort on.
 */
using cn.bmob.api;
using cn.bmob.io;
using cn.bmob.exception;
using cn.bmob.http;
using cn.bmob.response;
using cn.bmob.tools;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; null until some DataManager's Awake has run.
    /// </summary>
    static DataManager dataManager;
    public static DataManager Instance
    {
        get
        {
            return dataManager;
        }
    }
    /// <summary>
    /// Set in Start; any call below made before then dereferences null and throws
    /// NullReferenceException.
    /// </summary>
    static BmobUnity Bmob;
    void Awake()
    {
        dataManager = this;
    }
    // Use this for initialization
    void Start()
    {
        // Routes SDK log output to Unity's console, and TRACE makes it log at the most detailed
        // level.
        BmobDebug.Register(print);
        BmobDebug.level = BmobDebug.Level.TRACE;
        // Requires a BmobUnity component on this same GameObject; without one Bmob stays null.
        Bmob = GetComponent<BmobUnity>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region 上传关卡数据
    /// <summary>
    /// Upserts one player's reached level: it finds rows whose ID column equals _userID, creates a
    /// row when none match, updates the single match when the new index is not lower, and refuses
    /// when several rows match. The method returns before any reply arrives, so callers must wait
    /// for selfBackEvent rather than read dataErrorType right after the call. On a failed find no
    /// event is raised; only dataErrorType changes.
    /// </summary>
    public void UpLoadLevelData(string _userID, int _levelIndex, LevelDataCallBack _callBack)
    {
        // A null argument gets a private callback so the assignments below don't throw; the caller
        // cannot observe its results.
        if (_callBack == null) _callBack = new LevelDataCallBack();
        _callBack.dataErrorType = DataErrorType.Right;
        string tableName = "Level";
        BmobQuery bmobQuery = new BmobQuery();
        bmobQuery.WhereEqualTo("ID", _userID);
        bmobQuery.Count();

        // Only a placeholder; the query callback replaces it with the server's result list.
        List<LevelModel> tmp = new List<LevelModel>();

        Bmob.Find<LevelModel>(tableName, bmobQuery, (QueryCallbackData<LevelModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                _callBack.dataErrorType = DataErrorType.FindError;
                return;
            }
            tmp = resp.results;
            if (tmp.Count > 1)
            {
                print("更新失败, 失败原因为：" + "查找到多个用户");
                _callBack.dataErrorType = DataErrorType.FindMultipleData;
                return;
            }

            // Fresh model carrying only ID and the new index; the int converts implicitly to the
            // SDK's BmobInt.
            LevelModel levelModel = new LevelModel();
            levelModel.ID = _userID;
            levelModel.levelIndex = _levelIndex;

            if (tmp.Count == 1)
            {
                // Only a strictly higher stored index blocks the write. Example: stored 5, new 3
                // gives UpdateDataError; stored 5, new 5 goes on to Update.
                if (tmp[0].levelIndex.Get() > _levelIndex)
                {
                    // The event fires before dataErrorType is set below, so handlers running now
                    // still read Right.
                    _callBack.ShowSelfEvent();
                    print("更新失败, 失败原因为： " + "数据源关卡索引大于当前关卡索引");
                    _callBack.dataErrorType = DataErrorType.UpdateDataError;
                    return;
                }

                // Updates by the found row's objectId, so the existing row keeps its identity
                // instead of being duplicated.
                Bmob.Update(tableName, tmp[0].objectId, levelModel, (UpdateCallbackData respUpdate, BmobException exceptionUpdate) =>
                {
                    //resp:如果操作成功，返回{"updatedAt":"2015-03-16 15:26:02"}
                    //exception:当前操作未成功时为空，否则对应bmob的错误码和错误描述
                    if (exceptionUpdate != null)
                    {//获取对象时出现错误
                        print("更新失败, 失败原因为： " + exceptionUpdate.Message);
                        _callBack.dataErrorType = DataErrorType.UpdateError;

                    }
                    else
                    {
                        _callBack.ShowSelfEvent();
                        print("更新成功, @" + respUpdate.updatedAt);

                    }
                });
            }
            else if (tmp.Count == 0)
            {
                // No row matched, so a new one is created; a failure here reports RegisterError
                // rather than UpdateError.
                Bmob.Create(tableName, levelModel, (CreateCallbackData respCreate, BmobException exceptionCreate) =>
                {//resp:如果操作成功，返回{"createdAt":"2015-03-16 15:26:02}
                    //exception:当前操作未成功时为空，否则对应bmob的错误码和错误描述
                    if (exceptionCreate != null)
                    {
                        print("保存失败, 失败原因为： " + exceptionCreate.Message);
                        _callBack.dataErrorType = DataErrorType.RegisterError;

                    }
                    else
                    {
                        _callBack.ShowSelfEvent();
                        print("保存成功, @" + respCreate.createdAt);

                    }
                });
            }
        });
    }
    #endregion

    #region 上传生存数据
    /// <summary>
    /// Same upsert flow as the level upload, applied to the survival table's best score. Unlike the
    /// level version, an equal score is also rejected: stored 120 with new 120 gives
    /// UpdateDataError, while new 121 reaches Update.
    /// </summary>
    public void UpLoadSurvivalData(string _userID, int _theHighestScore, SurvivaDataCallBack _callBack)
    {

        if (_callBack == null) _callBack = new SurvivaDataCallBack();
        _callBack.dataErrorType = DataErrorType.Right;
        string tableName = "Survival";
        BmobQuery bmobQuery = new BmobQuery();
        bmobQuery.WhereEqualTo("ID", _userID);

        List<SurvivalModel> tmp = new List<SurvivalModel>();

        Bmob.Find<SurvivalModel>(tableName, bmobQuery, (QueryCallbackData<SurvivalModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                _callBack.dataErrorType = DataErrorType.FindError;
                return;
            }
            tmp = resp.results;
            if (tmp.Count > 1)
            {
                print("更新失败, 失败原因为：" + "查找到多个用户");
                _callBack.dataErrorType = DataErrorType.FindMultipleData;
                return;
            }

            SurvivalModel survivalModel = new SurvivalModel();
            survivalModel.ID = _userID;
            survivalModel.theHighestScore = _theHighestScore;

            if (tmp.Count == 1)
            {
                if (tmp[0].theHighestScore.Get() >= _theHighestScore)
                {
                    print("更新失败, 失败原因为： " + "历史最高分大于当前分数");
                    _callBack.dataErrorType = DataErrorType.UpdateDataError;
                    // Here the event fires after dataErrorType is set, so handlers see
                    // UpdateDataError.
                    _callBack.ShowSelfEvent();
                    return;
                }

                Bmob.Update(tableName, tmp[0].objectId, survivalModel, (UpdateCallbackData respUpdate, BmobException exceptionUpdate) =>
                {
                    //resp:如果操作成功，返回{"updatedAt":"2015-03-16 15:26:02"}
                    //exception:当前操作未成功时为空，否则对应bmob的错误码和错误描述
                    if (exceptionUpdate != null)
                    {//获取对象时出现错误
                        print("更新失败, 失败原因为： " + exceptionUpdate.Message);
                        _callBack.dataErrorType = DataErrorType.UpdateError;

                    }
                    else
                    {
                        print("更新成功, @" + respUpdate.updatedAt);
                        _callBack.ShowSelfEvent();
                    }
                });
            }
            else if (tmp.Count == 0)
            {
                Bmob.Create(tableName, survivalModel, (CreateCallbackData respCreate, BmobException exceptionCreate) =>
                {//resp:如果操作成功，返回{"createdAt":"2015-03-16 15:26:02}
                    //exception:当前操作未成功时为空，否则对应bmob的错误码和错误描述
                    if (exceptionCreate != null)
                    {
                        print("保存失败, 失败原因为： " + exceptionCreate.Message);
                        _callBack.dataErrorType = DataErrorType.RegisterError;

                    }
                    else
                    {
                        print("保存成功, @" + respCreate.createdAt);
                        _callBack.ShowSelfEvent();
                    }
                });
            }
        });
    }
    #endregion

    #region 获取排行榜数据
    /// <summary>
    /// Chains two requests: the ten rows with the highest LevelIndex go into TopTen, then a count
    /// of rows whose LevelIndex exceeds _value gives the rank. On success the list is delivered
    /// only through rankBackEvent, which fires after the count request whether it failed or not;
    /// topTenBackEvent fires only when the first query fails. No null check is made on _callBack.
    /// </summary>
    public void GetTopTenLevelData(int _value, LevelDataCallBack _callBack)
    {
        string tableName = "Level";
        BmobQuery bmobQuery = new BmobQuery();
        bmobQuery.OrderByDescending("LevelIndex").Limit(10);
        Bmob.Find<LevelModel>(tableName, bmobQuery, (QueryCallbackData<LevelModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                _callBack.ShowTopTenEvent();
                return;
            }
            _callBack.TopTen = resp.results;

            List<System.Object> parameters = new List<System.Object>();
            // _value is written straight into the statement text and the parameter list stays
            // empty; only the count of the response is read.
            Bmob.Sql<SurvivalModel>("select count(ID) from Level order by -LevelIndex where LevelIndex> " + _value, parameters, (QueryCallbackData<SurvivalModel> resp1, BmobException exception1) =>
            {
                if (exception1 != null)
                {//获取对象时出现错误
                    print("查询失败, 失败原因为： " + exception1.Message);
                    _callBack.showRankBackEvent();
                    return;
                }
                // Rank is one more than the number of strictly greater rows, so ties share a rank.
                // Example: 3 rows above 12 gives ranking 4.
                _callBack.ranking = resp1.count.Get() + 1;
                _callBack.showRankBackEvent();
            });

        });
    }
    /// <summary>
    /// Same two-step top-ten and rank lookup as the level version, ordered by TheHighestScore on
    /// the survival table.
    /// </summary>
    public void GetTopTenSurvivalData(int _value, SurvivaDataCallBack _callBack)
    {
        string tableName = "Survival";
        BmobQuery bmobQuery = new BmobQuery();
        bmobQuery.OrderByDescending("TheHighestScore").Limit(10);
        Bmob.Find<SurvivalModel>(tableName, bmobQuery, (QueryCallbackData<SurvivalModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                _callBack.ShowTopTenEvent();
                return;
            }
            _callBack.TopTen = resp.results;

            List<System.Object> parameters = new List<System.Object>();
            Bmob.Sql<SurvivalModel>("select count(ID) from Survival order by -TheHighestScore where TheHighestScore> " + _value, parameters, (QueryCallbackData<SurvivalModel> resp1, BmobException exception1) =>
            {
                if (exception1 != null)
                {//获取对象时出现错误
                    print("查询失败, 失败原因为： " + exception1.Message);
                    _callBack.showRankBackEvent();
                    return;
                }
                _callBack.ranking = resp1.count.Get() + 1;
                _callBack.showRankBackEvent();
            });

        });
    }
    #endregion

    #region 获取相关的个人数据
    /// <summary>
    /// Coroutine that fetches one level row by its objectId, retrying once after 0.2 s on failure.
    /// The first try is recognised by waitTime being 0; a second failure raises selfBackEvent with
    /// self left unchanged.
    /// </summary>
    IEnumerator GetSelfLevelData(string _ObjectID, LevelDataCallBack _callBack, float waitTime = 0)
    {

        yield return new WaitForSeconds(waitTime);
        string tableName = "Level";
        Bmob.Get<LevelModel>(tableName, _ObjectID, (LevelModel resp, BmobException exception) =>
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                if (waitTime == 0)
                {
                    // Restarts this coroutine with a non-zero wait, which also marks it as the
                    // retry so a further error stops here.
                    StartCoroutine(GetSelfLevelData(_ObjectID, _callBack, 0.2f));
                    return;
                }
                else
                {
                    _callBack.ShowSelfEvent();
                    return;
                }
            }
            _callBack.self = resp;
            _callBack.ShowSelfEvent();
        });
    }
    /// <summary>
    /// Survival-table counterpart of GetSelfLevelData with the same single 0.2 s retry rule.
    /// </summary>
    IEnumerator GetSelfSurvivalData(string _ObjectID, SurvivaDataCallBack _callBack, float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);


        string tableName = "Survival";
        Bmob.Get<SurvivalModel>(tableName, _ObjectID, (SurvivalModel resp, BmobException exception) =>
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                if (waitTime == 0)
                {
                    StartCoroutine(GetSelfSurvivalData(_ObjectID, _callBack, 0.2f));
                    return;
                }
                else
                {
                    _callBack.ShowSelfEvent();
                    return;
                }
            }
            _callBack.self = resp;
            _callBack.ShowSelfEvent();
        });


        // The Get callback above runs independently of this coroutine; this only ends it a frame
        // later.
        yield return null;
    }
    #endregion

    #region 获取游戏用户数量
    /// <summary>
    /// Player count for the level table, from a count(*) statement.
    /// </summary>
    public void GetLevelUserCount(CountDataCallBack _callBack)
    {
        // Null is replaced so the callback below can assign without throwing.
        if (_callBack == null) _callBack = new CountDataCallBack();


        _callBack.dataErrorType = DataErrorType.Right;



        List<System.Object> parameters = new List<System.Object>();

        // count(*) counts every row in the table regardless of ID; on error count keeps its
        // previous value, while the event still fires, so handlers must check dataErrorType.
        Bmob.Sql<LevelModel>("select count(*) from Level", parameters, (QueryCallbackData<LevelModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                _callBack.dataErrorType = DataErrorType.FindError;
                _callBack.ShowCountEvent();
                return;
            }
            _callBack.count = resp.count.Get();
            _callBack.ShowCountEvent();
        });
    }
    /// <summary>
    /// Survival-table counterpart of GetLevelUserCount with the same error handling.
    /// </summary>
    public void GetSurivalUserCount(CountDataCallBack _callBack)
    {
        if (_callBack == null) _callBack = new CountDataCallBack();


        _callBack.dataErrorType = DataErrorType.Right;



        List<System.Object> parameters = new List<System.Object>();

        Bmob.Sql<SurvivalModel>("select count(*) from Survival", parameters, (QueryCallbackData<SurvivalModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                _callBack.dataErrorType = DataErrorType.FindError;
                _callBack.ShowCountEvent();
                return;
            }
            _callBack.count = resp.count.Get();
            _callBack.ShowCountEvent();
        });
    }
    #endregion


    #region 根据ID查询排名信息
    /// <summary>
    /// Looks up a player's level row by the ID column and stores the first match in self. A request
    /// error and an empty result both report NotFindData; a success never resets dataErrorType, so
    /// a reused callback keeps its earlier value.
    /// </summary>
    public void GetLevelByID(string _ID, LevelDataCallBack _callBack)
    {
        BmobQuery bmobQuery = new BmobQuery();
        bmobQuery.WhereEqualTo("ID", _ID);


        Bmob.Find<LevelModel>("Level", bmobQuery, (QueryCallbackData<LevelModel> resp, BmobException exception) =>
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                _callBack.dataErrorType = DataErrorType.NotFindData;
                _callBack.ShowSelfEvent();
                return;
            }
            if (resp.results == null || resp.results.Count == 0)
            {
                _callBack.dataErrorType = DataErrorType.NotFindData;
                _callBack.ShowSelfEvent();
                return;
            }
            _callBack.self = resp.results[0];
            _callBack.ShowSelfEvent();
        });
    }
    #endregion

    #region 根据ID查询生存模式排名信息
    /// <summary>
    /// Survival-table counterpart of GetLevelByID, with the same first-match and NotFindData rules.
    /// </summary>
    public void GetSurivalByID(string _ID, SurvivaDataCallBack _callBack)
    {
        BmobQuery bmobQuery = new BmobQuery();
        bmobQuery.WhereEqualTo("ID", _ID);


        Bmob.Find<SurvivalModel>("Survival", bmobQuery, delegate (QueryCallbackData<SurvivalModel> resp, BmobException exception)
        {
            if (exception != null)
            {//获取对象时出现错误
                print("查询失败, 失败原因为： " + exception.Message);
                _callBack.dataErrorType = DataErrorType.NotFindData;
                _callBack.ShowSelfEvent();
                return;
            }
            if (resp.results == null || resp.results.Count == 0)
            {
                _callBack.dataErrorType = DataErrorType.NotFindData;
                _callBack.ShowSelfEvent();
                return;
            }
            _callBack.self = resp.results[0];
            _callBack.ShowSelfEvent();
        });
    }
    #endregion
}



/// <summary>
/// Result holder passed into DataManager's level calls: requests write into its fields and then
/// raise an event. Each Show method raises its event only when it has subscribers, because invoking
/// a null event would throw.
/// </summary>
public class LevelDataCallBack
{
    public delegate void dataBackDelegate();
    public event dataBackDelegate selfBackEvent;
    public event dataBackDelegate topTenBackEvent;
    public event dataBackDelegate rankBackEvent;
    public DataErrorType dataErrorType;

    /// <summary>
    /// Set by the rank query to count of higher rows plus one, so the top player gets 1.
    /// </summary>
    public int ranking;
    public List<LevelModel> TopTen = new List<LevelModel>();
    /// <summary>
    /// Starts as an empty model so handlers reading self after a failed lookup don't hit null.
    /// </summary>
    public LevelModel self = new LevelModel();
    public void ShowSelfEvent()
    {
        if (selfBackEvent != null)
            selfBackEvent();
    }
    public void ShowTopTenEvent()
    {
        if (topTenBackEvent != null)
            topTenBackEvent();
    }

    public void showRankBackEvent()
    {
        if (rankBackEvent != null)
            rankBackEvent();
    }


}
/// <summary>
/// Survival-mode result holder with the same fields and event-raising rules as LevelDataCallBack.
/// </summary>
public class SurvivaDataCallBack
{
    public delegate void dataBackDelegate();
    public event dataBackDelegate selfBackEvent;
    public event dataBackDelegate topTenBackEvent;
    public event dataBackDelegate rankBackEvent;
    public DataErrorType dataErrorType;
    public int ranking;
    public List<SurvivalModel> TopTen = new List<SurvivalModel>();
    public SurvivalModel self = new SurvivalModel();
    public void ShowSelfEvent()
    {
        if (selfBackEvent != null)
            selfBackEvent();
    }
    public void ShowTopTenEvent()
    {
        if (topTenBackEvent != null)
            topTenBackEvent();
    }

    public void showRankBackEvent()
    {
        if (rankBackEvent != null)
            rankBackEvent();
    }
}



/// <summary>
/// Row mapping for the level table. readFields and write use the column names ID and LevelIndex,
/// which must match the names used in the queries' sorting and SQL text.
/// </summary>
public class LevelModel : BmobTable
{
    private String fTable;
    public LevelModel() : base()
    {
    }
    public LevelModel(String _tableName) : base()
    {
        this.fTable = _tableName;
    }

    public string ID { get; set; }

    public BmobInt levelIndex { get; set; }

    /// <summary>
    /// With the parameterless constructor fTable stays null and the SDK's default table name is
    /// used.
    /// </summary>
    public override String table
    {
        get
        {
            if (fTable != null)
            {
                return fTable;
            }

            return base.table;
        }
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        this.ID = input.getString("ID");
        this.levelIndex = input.getInt("LevelIndex");
    }

    public override void write(BmobOutput output, bool all)
    {
        // Base fields are written first, then this row's two columns.
        base.write(output, all);
        output.Put("ID", this.ID);
        output.Put("LevelIndex", this.levelIndex);
    }
}

/// <summary>
/// Row mapping for the survival table with columns ID and TheHighestScore; the table-name override
/// works as in LevelModel.
/// </summary>
public class SurvivalModel : BmobTable
{
    private String fTable;
    public SurvivalModel() : base()
    {
    }
    public SurvivalModel(String _tableName) : base()
    {
        this.fTable = _tableName;
    }

    public string ID { get; set; }

    public BmobInt theHighestScore { get; set; }

    public override String table
    {
        get
        {
            if (fTable != null)
            {
                return fTable;
            }

            return base.table;
        }
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        this.ID = input.getString("ID");
        this.theHighestScore = input.getInt("TheHighestScore");
    }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);
        output.Put("ID", this.ID);
        output.Put("TheHighestScore", this.theHighestScore);
    }
}
