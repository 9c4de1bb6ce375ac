/*
 * A scroller cell whose three labels are filled by index from the static UserController.Ranking
 * list, so a ranking answer must have filled that list first; an index past its end throws.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

namespace fenteZo.Pizza
{
    public class UIRankingItem : EnhancedScrollerCellView
    {
        public Text txtRank;
        public Text txtName;
        public Text txtScore;

        /// <summary>
        /// Shows the rank, name and score of UserController.Ranking[dataIndex].
        /// </summary>
        public void Init(int dataIndex)
        {
            pRanking row = UserController.Ranking[dataIndex];
            txtRank.text = row.Rank.ToString();
            txtName.text = row.Name;
            txtScore.text = row.Score.ToString();
        }
    }
}
