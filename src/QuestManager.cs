/*
 * Loads quest definitions as JSON, from PlayerPrefs or the bundled mJSONQuests, and sorts them
 * into current, completed and waiting lists. Current and completed quests get a UI box under
 * GameManager2's list objects. After a run, checkQuests adds the run's stats to stored totals and
 * bests, marks reached quests, moves them to the completed list and refills to three through
 * GetNextQuest. Every flag change goes into quests_ and is saved back whole under "quests".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.UI;

public class QuestManager : MonoBehaviour 
{
    private string questsJSON_;
    private GameManager2 gm_;
    /// <summary>
    /// This is the parsed quest JSON; its "quests" list of dictionaries is the saved state.
    /// </summary>
    private Dictionary<string, object> quests_ = new Dictionary<string, object>();
    private List<QuestItem> currentQuests_ = new List<QuestItem>();
    private List<QuestItem> completedQuests_ = new List<QuestItem>();
    /// <summary>
    /// Quests that are neither completed nor current form the pool GetNextQuest draws from; they
    /// get no UI box until promoted.
    /// </summary>
    private List<QuestItem> incompleteQuests_ = new List<QuestItem>();
    public List<QuestItem> CurrentQuests
    {
        get { return currentQuests_; }
    }

    #region overrides

    // Use this for initialization
    IEnumerator Start()
    {
        mQuestLevel = 1;
        // The run counter is set to 0 on every start, while the other totals persist.
        PlayerPrefs.SetInt("TOTAL_RUNS", 0);
        gm_ = GameObject.Find("MenuCamera").transform.GetComponent<GameManager2>();
        mCurrentQuestsList = gm_.mCurrentQuestsList;
        mCompletedQuestsList = gm_.mCompletedQuestsList;

        // On first launch there are no saved quests, so the bundled JSON is copied into
        // PlayerPrefs and becomes the saved state.
        if (PlayerPrefs.GetString("quests") == string.Empty){
            questsJSON_ = mJSONQuests.text;
            PlayerPrefs.SetString("quests", questsJSON_);
        } else {
            questsJSON_ = PlayerPrefs.GetString("quests");
        }

        quests_ = (Dictionary<string, object>)Json.Deserialize(questsJSON_);

        foreach (Dictionary<string, object> quest in (List<object>)quests_["quests"])
        {

            QuestItem questItem = new QuestItem();

            // MiniJSON gives whole numbers as long, so they are unboxed as long before converting
            // to the enum or int. A null category leaves the default, DISTANCE.
            if (quest["category"] != null)
                questItem.category = (QuestCategory)(long)quest["category"];

            questItem.desc = (string)quest["text"];
            questItem.value = (int)((long)quest["value"]);
            questItem.complete = false;
            // ToString matches the flag whether it was parsed as a number or as the "0"/"1"
            // strings this class writes back.
            if (quest["completed"].ToString() == "0")
            {
                // A current quest gets a box with the plain sprite under the current list.
                // localPosition is reset because SetParent keeps the new box's world position.
                if (quest["current"].ToString() == "1")
                {
                    questItem.questBoxGO = (GameObject)Instantiate(mQuestBoxPrefab, Vector3.zero, Quaternion.identity);
                    questItem.questBoxGO.GetComponentInChildren<Text>().text = (string)quest["text"];
                    questItem.questBoxGO.GetComponent<Image>().sprite = mQuestSprite;
                    questItem.questBoxGO.transform.SetParent(mCurrentQuestsList.transform);
                    questItem.questBoxGO.transform.localScale = new Vector3(1, 1, 1);
                    questItem.questBoxGO.transform.localPosition = new Vector3(0, 0, 0);
                    currentQuests_.Add(questItem);
                }
                else
                {
                    incompleteQuests_.Add(questItem);
                }
            }
            else
            {
                // Completed quests get the complete sprite under the completed list; complete
                // stays false here.
                questItem.questBoxGO = (GameObject)Instantiate(mQuestBoxPrefab, Vector3.zero, Quaternion.identity);
                questItem.questBoxGO.GetComponentInChildren<Text>().text = (string)quest["text"];
                questItem.questBoxGO.GetComponent<Image>().sprite = mQuestCompleteSprite;
                questItem.questBoxGO.transform.SetParent(mCompletedQuestsList.transform);
                questItem.questBoxGO.transform.localScale = new Vector3(1, 1, 1);
                completedQuests_.Add(questItem);
            }
            // One quest is set up per frame, so the lists fill over several frames after the scene
            // starts.
            yield return null;
        }
       
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion

    #region members

    /// <summary>
    /// Returns the raw quest dictionaries, not strings, whose lvl equals mQuestLevel, comparing lvl
    /// as a long.
    /// </summary>
    public List<object> getQuestsText()
    {
        List<object> texts = new List<object>();

        foreach (Dictionary<string, object> quest in (List<object>)quests_["quests"])
        {
            if ((long)quest["lvl"] == mQuestLevel)
            {
                texts.Add(quest);
            }
        }
        return texts;
    }

    /// <summary>
    /// Totals and bests are updated first, then current quests are tested against GameManager2's
    /// run stats. Because of this order, the two total categories see totals that already include
    /// this run.
    /// </summary>
    public IEnumerator checkQuests()
    {
        int totalRuns = PlayerPrefs.GetInt("TOTAL_RUNS");
        totalRuns++;
        PlayerPrefs.SetInt("TOTAL_RUNS", totalRuns);

        float dist = PlayerPrefs.GetFloat("TOTAL_DISTANCE");
        dist += gm_.mSkiDistance;
        PlayerPrefs.SetFloat("TOTAL_DISTANCE", dist);

        float stars = PlayerPrefs.GetFloat("TOTAL_STARS");
        stars += gm_.mStarsCollected;
        PlayerPrefs.SetFloat("TOTAL_STARS", stars);

        float air = PlayerPrefs.GetFloat("TOTAL_AIR");
        air += gm_.mFlyDistance;
        PlayerPrefs.SetFloat("TOTAL_AIR", air);

        // Each best is replaced only when this run beat it; a missing key reads as 0.
        float val = PlayerPrefs.GetFloat("BEST_DISTANCE");
        if (val < gm_.mSkiDistance)
            PlayerPrefs.SetFloat("BEST_DISTANCE", gm_.mSkiDistance);

        val = PlayerPrefs.GetFloat("BEST_STARS");
        if (val < gm_.mStarsCollected)
            PlayerPrefs.SetFloat("BEST_STARS", gm_.mStarsCollected);

        val = PlayerPrefs.GetFloat("BEST_AIR");
        if (val < gm_.mFlyDistance)
            PlayerPrefs.SetFloat("BEST_AIR", gm_.mFlyDistance);

        val = PlayerPrefs.GetFloat("BEST_SPEED");
        if (val < gm_.mTopSpeed)
            PlayerPrefs.SetFloat("BEST_SPEED", gm_.mTopSpeed);

        val = PlayerPrefs.GetFloat("BEST_TRICKS");
        if (val < gm_.mTricksCount)
            PlayerPrefs.SetFloat("BEST_TRICKS", gm_.mTricksCount);

        for (int i = 0; i < currentQuests_.Count; i++)
        {
            switch (currentQuests_[i].category)
            {
                case QuestCategory.DISTANCE:
                    // A target counts as reached when the stat equals or exceeds it, so value 500
                    // with mSkiDistance 500 completes.
                    if (currentQuests_[i].value <= gm_.mSkiDistance)
                        QuestComplete(currentQuests_[i]);
                    break;
                case QuestCategory.AIRTIME:
                    if (currentQuests_[i].value <= gm_.mFlyDistance)
                        QuestComplete(currentQuests_[i]);
                    break;
                case QuestCategory.STARS:
                    if (currentQuests_[i].value <= gm_.mStarsCollected)
                        QuestComplete(currentQuests_[i]);
                    break;
                case QuestCategory.SPEED:
                    if (currentQuests_[i].value <= gm_.mTopSpeed)
                        QuestComplete(currentQuests_[i]);
                    break;
                case QuestCategory.TRICK:
                    if (currentQuests_[i].value <= gm_.mTricksCount)
                        QuestComplete(currentQuests_[i]);
                    break;
                // Uses the updated total: a stored 900 plus 150 from this run gives 1050, which
                // completes a 1000 target.
                case QuestCategory.TOTAL_METERS:
                    if (currentQuests_[i].value <= dist)
                        QuestComplete(currentQuests_[i]);
                    break;
                case QuestCategory.TOTAL_STARS:
                    if (currentQuests_[i].value <= stars)
                        QuestComplete(currentQuests_[i]);
                    break;
            }
            yield return new WaitForSeconds(.2f);
        }
        yield return new WaitForSeconds(1);
        // remove completed from list
        for (int i = 0; i < currentQuests_.Count; i++)
        {
            // Boxes of completed quests move under the completed list. After RemoveAt, i steps
            // back so the item that shifted into slot i is not skipped.
            if (currentQuests_[i].complete == true)
            {
                currentQuests_[i].questBoxGO.transform.SetParent(mCompletedQuestsList.transform);
                completedQuests_.Add(currentQuests_[i]);
                currentQuests_.RemoveAt(i);
                i--;
            }
        }
        // add till we got 3
        for (int i = currentQuests_.Count; i < 3; i++)
        {
            // Called once per missing slot, counted after removal; with one of three completed,
            // there is one call. A call adds nothing when no waiting quest has a free category.
            GetNextQuest();
        }

    }

    private void QuestComplete(QuestItem questItem)
    {
        mCurrentQuestsList.GetComponent<VerticalLayoutGroup>().enabled = false;
        questItem.questBoxGO.GetComponentInChildren<Image>().sprite = mQuestCompleteSprite;
        questItem.complete = true;
        mCurrentQuestsList.GetComponent<VerticalLayoutGroup>().enabled = true;
        
        foreach (Dictionary<string, object> quest in (List<object>)quests_["quests"])
        {
            // QuestItem keeps no id, so the JSON entry is matched by current flag, category and
            // value. Every current entry with the same category and value is marked.
            if (quest["current"].ToString() == "1" && (long)quest["category"] == (int)questItem.category && (int)((long)quest["value"]) == questItem.value) {
                quest["completed"] = "1";
                quest["current"] = "0";
                incompleteQuests_.Remove(questItem);
                completedQuests_.Add(questItem);
            }
        }

        string json = Json.Serialize(quests_);
        PlayerPrefs.SetString("quests", json);
    }

    /// <summary>
    /// Promotes the first waiting quest, in JSON order, whose category no current quest has, so
    /// current quests keep distinct categories. It gets a box, its JSON entry is flagged current
    /// and saved, and the method returns after one promotion.
    /// </summary>
    private void GetNextQuest()
    {
        foreach (QuestItem quest in incompleteQuests_)
        {
            bool categoryFree = true;
            foreach (QuestItem curQuest in currentQuests_)
            {
                if (curQuest.category == quest.category)
                    categoryFree = false;
            }

            if (categoryFree)
            {
                quest.questBoxGO = (GameObject)Instantiate(mQuestBoxPrefab, Vector3.zero, Quaternion.identity);
                quest.questBoxGO.GetComponentInChildren<Text>().text = quest.desc;
                quest.questBoxGO.GetComponent<Image>().sprite = mQuestSprite;
                quest.questBoxGO.transform.SetParent(mCurrentQuestsList.transform);
                quest.questBoxGO.transform.localScale = new Vector3(1, 1, 1);
                quest.questBoxGO.transform.localPosition = new Vector3(0, 0, 0);
                currentQuests_.Add(quest);

                foreach (Dictionary<string, object> q in (List<object>)quests_["quests"])
                {
                    if (q["current"].ToString() == "0" && (long)q["category"] == (int)quest.category && (int)((long)q["value"]) == quest.value)
                        q["current"] = "1";
                }
                string json = Json.Serialize(quests_);
                PlayerPrefs.SetString("quests", json);
                return;
            }
        }
    }

    /// <summary>
    /// Clears completed on every quest in quests_ only; nothing is saved here, so the change
    /// reaches PlayerPrefs with the next save from QuestComplete or GetNextQuest.
    /// </summary>
    public void Restart()
    {
        foreach (Dictionary<string, object> quest in (List<object>)quests_["quests"])
        {
            quest["completed"] = "0";
        }
    }

    /// <summary>
    /// Replaces the saved quests with the bundled JSON, and the quest data that later saves write
    /// with it; the quest boxes stay unchanged until the next Start.
    /// </summary>
    public void ResetAllQuests()
    {
        questsJSON_ = mJSONQuests.text;
        PlayerPrefs.SetString("quests", questsJSON_);
        quests_ = (Dictionary<string, object>)Json.Deserialize(questsJSON_);
    }

    #endregion

    #region QuestCategories
	/// <summary>
	/// Saved JSON stores categories as numbers cast to this enum by position, so reordering or
	/// inserting members changes what saved quests mean.
	/// </summary>
	public enum QuestCategory {DISTANCE, AIRTIME, STARS, SPEED, TRICK, TOTAL_METERS, TOTAL_STARS};

    #endregion

    #region properties

    public int mQuestLevel;
    public GameObject mQuestBoxPrefab;
    public GameObject mCurrentQuestsList;
    public GameObject mCompletedQuestsList;
    public Sprite mQuestCompleteSprite;
    public Sprite mQuestSprite;
    public TextAsset mJSONQuests;

    #endregion
}
