/*
 * Sends records to a remote script, one coroutine per table: each public ...Fun method empties the
 * shared result field and starts a coroutine that POSTs a WWWForm (user, comment, purchase) or
 * GETs a query string (login, users read), each with a param value naming the operation. When the
 * request ends, result holds the trimmed response text or the error message; requests running at
 * the same time write the same field.
 */
using UnityEngine;
using System.Collections;

public class UnityForSQL : MonoBehaviour {

    public static UnityForSQL _instance;

    private string mainURL = "http://tryon-db.example/conn2db.jsp";

    /// <summary>
    /// Latest outcome string; cleared by every ...Fun method before its request starts.
    /// </summary>
    string result = string.Empty;


	// Use this for initialization
	void Awake () {

        _instance = this;
	}
	
	void Start () {
	
	}

    void Update() {


        if (result == "用户添加成功")
        {
        }
    
    }

    //user表
    public void SQL_UserFun(string device_id, string abs_coord, string relat_coord, string td_coord, string face_type, string model, string system)
    {
        result = string.Empty;

        StartCoroutine(SQL_User(device_id,abs_coord,relat_coord,td_coord,face_type,model,system));
    }
    //login表
    public void SQL_LoginFun(string device_id, string loc_lng, string loc_lat)
    {
        result = string.Empty;

        StartCoroutine(SQL_Login(device_id, loc_lng, loc_lat));
    }
    //comment表
    public void SQL_CommentFun(string device_id, string comment) {
    
        result = string.Empty;

        StartCoroutine(SQL_Comment(device_id, comment));
    }
    //purchase表
    public void SQL_PurchaseFun(string device_id, string link) {


        result = string.Empty;

        StartCoroutine(SQL_Purchase(device_id,link));
    }

    private static string EscapeValue(string value)
    {
        return string.IsNullOrEmpty(value) ? string.Empty : WWW.EscapeURL(value);
    }

    //user表
    IEnumerator SQL_User(string device_id, string abs_coord, string relat_coord, string td_coord, string face_type, string model, string system)
    {
        WWWForm form = new WWWForm();
        form.AddField("param", "SQL_c_user");
        form.AddField("device_id", device_id);
        form.AddField("abs_coord", abs_coord);
        form.AddField("relat_coord", relat_coord);
        form.AddField("td_coord", td_coord);
        // Only face_type is trimmed; the other fields are sent as given.
        form.AddField("face_type", face_type.Trim());
        form.AddField("model", model);
        form.AddField("system", system);

        // Passing a form makes WWW send a POST; WWWForm encodes the fields itself, so they are not
        // escaped here.
        WWW www = new WWW(mainURL, form);

        Debug.Log(www.url);

        // Yielding the WWW object suspends the coroutine until the request completes or fails.
        yield return www;

        if (www.error == null)
        {

            // The user request appends to result, which SQL_UserFun emptied; the other requests
            // replace it.
            result += www.text.Trim();
        }
        else
        {

            result += www.error;
        }

    }

    //login表
    IEnumerator SQL_Login(string device_id, string loc_lng, string loc_lat)
    {
        // GET requests carry their values in the query string, each passed through EscapeValue.
        string url_login = mainURL
    + "?param=SQL_c_login"
        + "&device_id=" + EscapeValue(device_id)
        + "&loc_lng=" + EscapeValue(loc_lng)
        + "&loc_lat=" + EscapeValue(loc_lat);

        WWW www = new WWW(url_login);

        yield return www;

        if (www.error == null)
        {
            result = www.text.Trim();
        }
        else
        {
            result = www.error;
        }


    }

    //comment表
    IEnumerator SQL_Comment(string device_id, string comment)
    {
        WWWForm wwwForm = new WWWForm();

        wwwForm.AddField("param", "SQL_c_comment");

        wwwForm.AddField("device_id", device_id);

        wwwForm.AddField("comment", comment);

        WWW www = new WWW(mainURL, wwwForm);

        yield return www;

        if (www.error == null)
        {
            result = www.text.Trim();
        }
        else
        {
            result = www.error;
        }


    }

    //purchase表
    IEnumerator SQL_Purchase(string device_id, string link) {

        WWWForm form = new WWWForm();

        form.AddField("param", "SQL_c_purchase");

        form.AddField("device_id", device_id);

        form.AddField("link", link);

        WWW www = new WWW(mainURL, form);

        yield return www;

        if (www.error == null)
        {
            result = www.text.Trim();
        }
        else
        {
            result = www.error;
        }
    
    }

    #region 只读数据表

    //users表
    public void SQL_R_UsersFun(string field = "0", string value = "0")
    {
        // Both arguments default to "0"; the pair is sent as the field and value of the read
        // request.
        result = string.Empty;

        StartCoroutine(SQL_R_Users(field, value));
    }

    //user表
    IEnumerator SQL_R_Users(string field = "0", string value = "0")
    {
        string url_users = mainURL
    +"?param=SQL_r_users"
    +"&field=" + EscapeValue(field)
    +"&value=" + EscapeValue(value);


        WWW www = new WWW(url_users);

        yield return www;

        if (www.error == null)
        {
            result = www.text.Trim();
        }
        else
        {
            result = www.error;
        }


    }

    #endregion

}
