/*
 * Gives static access to a persistent character database component and turns character identifiers
 * into CharStatus records. Every GetStatus overload funnels into GetStatus(int, int), which
 * range-checks against the database. Awake registers the single holder and builds emptyStatus, the
 * record returned for anything that can't be resolved.
 */
using UnityEngine;

public class CharDBHolder : MonoBehaviour
{
    public static string SceneName = "CharDBLoader";
    public CharDB database;

    //成功ではないが見つかってない時に代わりに使用される
    public static CharStatus emptyStatus;
    private static CharDBHolder instance;
    public static CharDBHolder Instance
    {
        get
        {
            // The scene is searched only while no holder is registered; when none exists, an error
            // is logged and null is returned.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(CharDBHolder)) as CharDBHolder;
                if (instance == null)
                {
                    Debug.LogError("CharDB is not found...");
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// A later holder destroys itself, so the first keeps the reference and emptyStatus is built
    /// once.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        emptyStatus = CreateEmpty();
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    /// <summary>
    /// All stats are zero and speca is null, so sums such as PartySpec's gain nothing from this
    /// record.
    /// </summary>
    public static CharStatus CreateEmpty()
    {
        var status = new CharStatus();
        status.charID = new CharDB.ID(-1, 0);
        status.baseChar = new BaseCharData();
        status.speca = null;
        status.cost = 0;
        status.hp = 0;
        status.attack = 0;
        status.defense = 0;
        status.intellect = 0;
        status.range = 0;
        status.speed = 0;
        return status;
    }

    public static CharStatus GetStatus(PermanentCharID id)
    {
        if (id == null) return emptyStatus;
        return GetStatus(id.type.ToModel(), id.ex);
    }

    public static CharStatus GetStatus(CharType type, int status)
    {
        return GetStatus(type.ToModel(), status);
    }

    public static CharStatus GetStatus(CharDB.ID id)
    {
        return GetStatus(id.model, id.status);
    }

    public static CharStatus GetStatus(int model, int status)
    {
        // A model outside the database yields emptyStatus; a status index outside that model's
        // range falls back to 0. Example: a model with three statuses asked for status 5 returns
        // its status 0.
        if (model < 0 || GetModelCount() <= model) return emptyStatus;

        return Instance.database.GetCharStatus(model,
            (0 <= status && status < GetStatusCount(model)) ? status : 0);
    }

    public static int GetModelCount()
    {
        return Instance.database.GetModelCount();
    }

    public static int GetStatusCount(int model)
    {
        return Instance.database.GetStatusCount(model);
    }

    public static BaseCharData GetBaseData(CharDB.ID id)
    {
        // Only a negative model is caught here; other indexes go straight to the data array.
        if (id == null || id.model < 0) return emptyStatus.baseChar;

        return Instance.database.data[id.model];
    }

    /// <summary>
    /// Null records, records without an ID and records with a negative model all count as empty.
    /// </summary>
    public static bool IsEmpty(CharStatus status)
    {
        return status == null ||
               status.charID == null ||
               status.charID.model < 0;
    }

    public static CharStatus CheckEmpty(CharStatus status)
    {
        return (!IsEmpty(status)) ? status : emptyStatus;
    }

    public static string GetSpellcardName(CharStatus status)
    {
        // "(dummy)" covers an empty record, a missing spell card object, and one without
        // SpecaBehaviour.
        if (IsEmpty(status) == true || status.speca == null)
            return "(dummy)";
        var component = status.speca.GetComponent<SpecaBehaviour>();
        if (component == null) return "(dummy)";
        return component.specaName;
    }

    public static int GetStar(CharStatus status)
    {
        var id = CheckEmpty(status).charID;
        return id.status;
    }

    public static int GetSpellcardCost(CharStatus status)
    {
        // Cost is 0 when there is no spell card or it lacks SpecaBehaviour.
        var comp = (status.speca != null) ? status.speca.GetComponent<SpecaBehaviour>() : null;
        return (comp != null) ? comp.cost : 0;
    }
}
