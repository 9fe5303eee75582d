/*
 * Shows a rank as digit sprites under "rank_number", using up to three Image children. Ranks 1 to
 * 3 get a special single sprite and other ranks below 10 get one digit sprite. Ranks from 10 to 99
 * get two centered digits, and 100 and up get three.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankNumber : MonoBehaviour
{

	public Image m_Number_01;
	public Image m_Number_02;
	public Image m_Number_03;


	public void SetNumber(int number)
	{
		// The third image is used only for three-digit ranks and is hidden first.
		m_Number_03.gameObject.SetActive(false);

		if (number > 0 && number <=3)
		{
			// For example, rank 2 loads "rank_number/2_2".
			m_Number_01.SetSprite(string.Format("rank_number/{0}_{0}", number), true);
			m_Number_01.transform.SetLocal_X(0);
			m_Number_02.gameObject.SetActive(false);
		}
		else if (number < 10)
		{
			m_Number_01.SetSprite(string.Format("rank_number/{0}", number), true);
			m_Number_01.transform.SetLocal_X(0);
			m_Number_02.gameObject.SetActive(false);
		}
		else if (number >= 100)
		{
			m_Number_03.gameObject.SetActive(true);

			m_Number_03.transform.SetLocal_X(-24);
			m_Number_01.transform.SetLocal_X(0);
			m_Number_02.transform.SetLocal_X(24);

			// The hundreds digit sits in the leftmost third image: 123 shows 1 at -24, 2 at 0 and
			// 3 at 24.
			m_Number_03.SetSprite(string.Format("rank_number/{0}", number / 100), true);
			m_Number_01.SetSprite(string.Format("rank_number/{0}", number % 100 / 10), true);
			m_Number_02.SetSprite(string.Format("rank_number/{0}", number % 10), true);
		}
		else
		{
			// For example, 47 shows 4 at -12 and 7 at 12.
			m_Number_01.SetSprite(string.Format("rank_number/{0}", number / 10), true);
			m_Number_02.SetSprite(string.Format("rank_number/{0}", number % 10), true);
			m_Number_01.transform.SetLocal_X(-12);
			m_Number_02.transform.SetLocal_X(12);
			m_Number_02.gameObject.SetActive(true);
		}
	}
}
