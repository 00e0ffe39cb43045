/*
 * Paged help canvas: Awake counts the pages and hides the canvas, Show opens it at the remembered
 * page and hides the operation canvas, and NextPage and PrevPage step through the pages with
 * wraparound, updating the 1-based page label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasHelpManager : MonoBehaviour
{
    public static CanvasHelpManager Instance;

    private int NowPage = 0;
    private int MaxPage = 0;

    [SerializeField] private GameObject[] Pages;
    [SerializeField] private Text PageText;
    [SerializeField] private Text PageMax;

    private void Awake()
    {
        Instance = this;

        this.gameObject.SetActive(false);

        // MaxPage is the last valid index: with 3 pages it is 2, and PageMax shows "/ 3".
        this.MaxPage = this.Pages.GetLength(0) - 1;

        this.PageMax.text = "/ " + this.Pages.GetLength(0);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        SystemManager.Instance.SousaCanvasActive(false);

        // NowPage is kept across closes, so reopening shows the page last viewed.
        this.Pages[this.NowPage].SetActive(true);
        this.PageText.text = (this.NowPage + 1).ToString();
    }

    public void NextPage()
    {
        this.Pages[this.NowPage].SetActive(false);
        this.NowPage++;
        // Stepping past the last page wraps to page 0: with MaxPage 2, NextPage from page 2 shows
        // label 1.
        if (this.NowPage > this.MaxPage)
        {
            this.NowPage = 0;
        }
        this.Pages[this.NowPage].SetActive(true);
        this.PageText.text = (this.NowPage + 1).ToString();
    }

    public void PrevPage()
    {
        this.Pages[this.NowPage].SetActive(false);
        this.NowPage--;
        // Stepping before the first page wraps to MaxPage.
        if (this.NowPage < 0)
        {
            this.NowPage = this.MaxPage;
        }
        this.Pages[this.NowPage].SetActive(true);
        this.PageText.text = (this.NowPage + 1).ToString();
    }
}
