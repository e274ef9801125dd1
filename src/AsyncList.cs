/*
 * Adds and removals are staged and reach the visible list only when Synchronize runs. Enumeration
 * can therefore change the list without altering _elements mid-loop. Find, Count and enumeration
 * see only committed elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class AsyncList<T> : IEnumerable<T>
{
	List<T> _pendings = new List<T>();
	List<T> _elements = new List<T>();
	List<T> _disposables = new List<T>();

	public void Add(T obj)
	{
		_pendings.Add(obj);
	}

	public void Remove(T obj)
	{
		if (_pendings.Contains(obj)) _pendings.Remove(obj);
		// Committed elements are only marked here; the duplicate check keeps one mark per element.
		if (_elements.Contains(obj) == true && _disposables.Contains(obj) == false) _disposables.Add(obj);
	}

	public void RemoveAll(Predicate<T> match)
	{
		_pendings.RemoveAll(match);
		_disposables.AddRange(_elements.FindAll(item => _disposables.Contains(item) == false && match(item)));
	}

	public void Clear()
	{
		_pendings.Clear();
		_elements.Clear();
		_disposables.Clear();
	}

	public void ForEach(Action<T> action)
	{
		_elements.ForEach(action);
	}

	public T Find(Predicate<T> match)
	{
		return _elements.Find(match);
	}

	public List<T> FindAll(Predicate<T> match)
	{
		return _elements.FindAll(match);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return _elements.GetEnumerator();
	}

	public IEnumerator<T> GetEnumerator()
	{
		return _elements.GetEnumerator();
	}

	public int Count { get { return _elements.Count; } }

	public void Synchronize()
	{
		// Removals run before additions, so an element removed and then re-added before one
		// Synchronize ends up present.
		foreach (var iter in _disposables) _elements.Remove(iter);
		_disposables.Clear();

		foreach (var iter in _pendings) _elements.Add(iter);
		_pendings.Clear();
	}

}
