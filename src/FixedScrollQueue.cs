/*
 * Keeps a bounded window of recent float values, dropping the oldest when full, and reports how
 * many are held and their mean.
 */
using System.Collections.Generic;

namespace Zalmera{
	public class FixedScrollQueue:Queue<float> {

		int maxSize = 0;

		public FixedScrollQueue(int maxSize):base(){
			
			this.maxSize = maxSize;

		}

		public bool HasScrollHistory(){
		
		   return Count > 2;
		}

		public float AverageInertia(){
		
			float sum = 0;
			foreach (var item in this) {
			
			   sum += item;
			}

			// With no items this is 0/0, which gives NaN for floats.
			return sum / this.Count;
		}

		public void EnqueueFloat(float value){
		
			if (Count == maxSize) {
				base.Dequeue ();
			}

			base.Enqueue (value);
		}

	}
}
