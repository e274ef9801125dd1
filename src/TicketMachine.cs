/*
 * Picks items at random by weight. Each added item takes a slice of [0, max) as wide as its ratio,
 * and GetItem returns the item whose slice holds a uniform draw.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TicketMachine<T>
{
	public List<TicketMachineData<T>> dataList = new List<TicketMachineData<T>>();
	public float max;

	public void AddItem(float ratio, T item)
	{
		// For example, ratios 1 then 3 give slices [0,1) and [1,4), so the second item is picked
		// about three times as often; a ratio of 0 gives an empty slice that is never picked.
		float min = max;
		max += ratio;

		TicketMachineData<T> data = new TicketMachineData<T>(min, max, item);
		dataList.Add(data);
	}

	public T GetItem()
	{
		float random = Random.Range(0f, max);

		for (int i = 0; i < dataList.Count; ++i)
		{
			TicketMachineData<T> data = dataList[i];
			if (random >= data.min && random < data.max)
			{
				return data.item;
			}
		}

		// Reached when no slice holds the draw, as with an empty list, where max is 0.
		return default(T);
	}

	public bool HasItem
	{
		get
		{
			if (dataList.Count > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	public int Count
	{
		get
		{
			return dataList.Count;
		}
	}
}

[System.Serializable]
public class TicketMachineData<T>
{
	public float min;
	public float max;
	public T item;

	public TicketMachineData(float min, float max, T item)
	{
		this.min = min;
		this.max = max;
		this.item = item;
	}
}

[System.Serializable]
public class TicketMachineSourceData<T>
{
	public float ratio;
	public T item;

	public TicketMachineSourceData(float ratio, T item)
	{
		this.ratio = ratio;
		this.item = item;
	}
}
