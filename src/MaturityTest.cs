/*
 * Runs a one-question addition quiz that is shown by scaling it to one and hidden by scaling it to
 * zero. BeginTest builds the sum and fills three answer slots. Each Chose method compares its slot
 * with the stored result, reports the outcome through TestCompleted and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
	public class MaturityTest : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it refers to whichever instance awoke last.
		/// </summary>
		public static MaturityTest Instance;

		public Text Formula;
		public Text text_A;
		public Text text_B;
		public Text text_C;

		private int A;
		private int B;
		private int C;
		private int RESULT;


		public System.Action<bool> TestCompleted;

        void Awake()
        {
			Instance = this;
			transform.localScale = Vector3.zero;
        }

		public void Close()
		{
			transform.localScale = Vector3.zero;
		}


		public void BeginTest()
		{
			transform.localScale = Vector3.one;

			// Integer Range excludes its upper bound, so a is 0 to 5 and b is 0 to 4, keeping
			// RESULT within 0 to 9.
			var a = UnityEngine.Random.Range(0, 6);
			var b = UnityEngine.Random.Range(0, 5);

			Formula.text = a.ToString() + " + " + b.ToString() + " =";
			RESULT = a + b;

			// Picks which slot holds the answer. For example, a=3 and b=4 give RESULT 7, and index
			// 1 puts 7 in B while A and C get random values from 0 to 9, either of which can also
			// be 7 and then also count as correct.
			var randomIndex = UnityEngine.Random.Range(0, 3);
			switch (randomIndex)
			{
				case 0: A = RESULT; B = UnityEngine.Random.Range(0, 10); C = UnityEngine.Random.Range(0, 10); break;
				case 1: B = RESULT; A = UnityEngine.Random.Range(0, 10); C = UnityEngine.Random.Range(0, 10); break;
				case 2: C = RESULT; A = UnityEngine.Random.Range(0, 10); B = UnityEngine.Random.Range(0, 10); break;
			}

			text_A.text = A.ToString();
			text_B.text = B.ToString();
			text_C.text = C.ToString();
		} 

		public void ChoseA()
		{ 
			if (A == RESULT)
			{
				if (TestCompleted != null)
					TestCompleted(true);
			}
			else
			{
				if (TestCompleted != null)
					TestCompleted(false);
			} 

			transform.localScale = Vector3.zero;
		}

		public void ChoseB()
		{
			if (B == RESULT)
			{
				if (TestCompleted != null)
					TestCompleted(true);
			}
			else
			{
				if (TestCompleted != null)
					TestCompleted(false);
			}

			transform.localScale = Vector3.zero;
		}

		public void ChoseC()
		{
			if (C == RESULT)
			{
				if (TestCompleted != null)
					TestCompleted(true);
			}
			else
			{
				if (TestCompleted != null)
					TestCompleted(false);
			}

			transform.localScale = Vector3.zero;
		}
	}
}
