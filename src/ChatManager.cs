/*
 * A singleton that picks the greeting a character says on meeting a cat or a child. Awake fills
 * only a few cells of the 7 by 5 tables, and the row is chosen from a random roll and the
 * speaker's Sex.
 */
using UnityEngine;

public class ChatManager : MonoBehaviour
{
  public  static ChatManager Instance;

    public enum Target { None,Boy,Girl,Child,Cat,Teacher,Enemy,Monster}         // 話しかける相手

    [SerializeField] private string[,] str_Aisatu = new string[7, 5];
    private string[,] str_CatSee = new string[7, 5];
    private string[,] str_ChildSee = new string[7, 5];

    private string[,] str_JetCoasterBegin;
    private string[,] str_JetCoasterUp;
    private string[,] str_JetCoasterDown;

    private string[,] str_Like;
    private string[,] str_Love;
    private string[,] str_Hate;

    void Awake()
    {
        Instance = this;
        str_CatSee[0, 0] = "何この猫？";
        str_CatSee[1, 0] = "エサはやらんぞ。俺は犬派だ。";
        str_CatSee[2, 0] = "猫ちゃん、おはよう。";
        str_CatSee[2, 1] = "猫ちゃん、元気？";

        str_ChildSee[0, 0] = "君、迷子かな？";
        str_ChildSee[1, 0] = "ここは子供が来るところじゃねえぞ。";
        str_ChildSee[2, 0] = "何で子供が学校にいるの？";
    }

    public string GetAisatuCat(int Sex, CharacterStatus.Personality personality,int Mood, int Like)
    {
        // Row 0 comes up one time in three; otherwise the roll is replaced by Sex + 1, so a Sex of
        // 1 gives row 2 two times in three. Rows that Awake leaves unfilled return null.
        int rnd = Random.Range(0, 3);
        if(rnd != 0)
        {
            if(Sex+1 != rnd)
            {
                rnd = Sex + 1;
            }
        }
        if(rnd == 2)
        {
            // Row 2 switches to its second line once GameTime passes 43200.
            if (SystemManager.Instance.GameTime > 12 * 60 * 60)
            {
                return str_CatSee[rnd, 1];
            }
        }
        return str_CatSee[rnd, 0];
    }
    public string GetAisatuChild(int Sex, CharacterStatus.Personality personality, int Mood, int Like)
    {
        int rnd = Random.Range(0, 3);
        if (rnd != 0)
        {
            if (Sex + 1 != rnd)
            {
                rnd = Sex + 1;
            }
        }
        return str_ChildSee[rnd, 0];
    }

}
