/*
 * Computes the content size a GridLayoutGroup needs for its children: the height for the current
 * width, or the width for the current height.
 */
using UnityEngine;

namespace Ixvovik
{
	public class UiUtil
	{
		public UiUtil()
		{
		}

		public static float GetGridHeight(RectTransform g)
		{
			UnityEngine.UI.GridLayoutGroup gridLayoutGroup = g.GetComponent<UnityEngine.UI.GridLayoutGroup>();	// 获取GridLayoutGroup组件
			float cellWidth = gridLayoutGroup.cellSize.x;																// 单元格宽
			float cellHight = gridLayoutGroup.cellSize.y;																// 单元格高
			float spaceX = gridLayoutGroup.spacing.x;																	// 间距x
			float spaceY = gridLayoutGroup.spacing.y;																	// 间距y

			float gridWidth = g.rect.width;																				// 网格宽度
			// Columns are floor(width / (cell + spacing)), at least 1; rows are children / columns
			// rounded up, times the row pitch. For example, width 300, cell 90 and spacing 10 give
			// 3 columns, so 7 children need 3 rows, 300 high.
			float height = Mathf.CeilToInt(g.childCount / Mathf.Max(1f, Mathf.Floor(gridWidth / (cellWidth + spaceX)))) * (cellHight + spaceY);	// 顶格高度

			return height;
		}

		public static float GetGridWidth(RectTransform g)
		{
			UnityEngine.UI.GridLayoutGroup gridLayoutGroup = g.GetComponent<UnityEngine.UI.GridLayoutGroup>();	// 获取GridLayoutGroup组件
			float cellWidth = gridLayoutGroup.cellSize.x;														// 单元格宽
			float cellHight = gridLayoutGroup.cellSize.y;														// 单元格高
			float spaceX = gridLayoutGroup.spacing.x;															// 间距x
			float spaceY = gridLayoutGroup.spacing.y;															// 间距y

			float gridHeight = g.rect.height;																	// 网格高度
			// The same calculation with the axes swapped: the number of rows that fit the height
			// decides how many columns are needed.
			float width = Mathf.CeilToInt(g.childCount / Mathf.Max(1f, Mathf.Floor(gridHeight / (cellHight + spaceY)))) * (cellWidth + spaceX);	// 顶格宽度

			return width;
		}
	}
}
