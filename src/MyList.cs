/*
 * Adds List-style query and range helpers to BetterList, working directly on its buffer array and
 * reading only the first size slots. Filters and GetRange return new MyList instances. RemoveAll
 * and AddRange change this list and return it for chaining.
 */
using System;
using System.Collections.Generic;

// System.Collections.Generic.List<> 拓展接口

public class MyList<T> : BetterList<T>
{
    /**
     * 判断是否存在
     * @return 存在返回true
     */
    public bool Exists(Predicate<T> match)
    {
        for (int i = 0; i < this.size; i++)
        {
            if (match(this.buffer[i]))
            {
                return true;
            }
        }
        return false;
    }

    /**
     * 返回匹配到的第一个
     */
    public T Find(Predicate<T> match)
    {
        for (int i = 0; i < this.size; i++)
        {
            if (match(this.buffer[i]))
            {
                return this.buffer[i];
            }
        }
        // With no match the result is default(T), null for reference types, so a null result does
        // not separate a miss from a stored null.
        return default(T);
    }

    /**
     * 匹配，返回全部符合的
     */
    public MyList<T> FindAll(Predicate<T> match)
    {
        MyList<T> oldList = new MyList<T>();
        for (int i = 0; i < this.size; i++)
        {
            if (match(this.buffer[i]))
            {
                oldList.Add(this.buffer[i]);
            }
        }
        return oldList;
    }

    public MyList<T> RemoveAll(Predicate<T> match)
    {
        // Walks backwards so each RemoveAt shifts only elements already checked, and none is
        // skipped.
        for (int i = this.size - 1; i >= 0; i--)
        {
            if (match(this.buffer[i]))
            {
                this.RemoveAt(i);
            }
        }
        return this;
    }

    public int IndexOf2(T item)
    {
        // Null slots are skipped and the rest are compared with Equals, so IndexOf2(null) always
        // returns -1.
        if (this.buffer == null)
        {
            return -1;
        }
        int i = 0;
        while (i < this.size)
        {
            if (this.buffer[i] == null)
            {
            }
            else
            {
                if (this.buffer[i].Equals(item))
                {
                    return i;
                }
            }
            i++;
        }
        return -1;
    }

    public MyList<T> AddRange(MyList<T> _list)
    {
        for (int i = 0; i < _list.size; i++)
        {
            this.Add(_list[i]);
        }
        return this;
    }

    /// <summary>
    /// Copies at most count elements from index onward and stops at size; GetRange(3, 5) on a
    /// five-element list returns elements 3 and 4.
    /// </summary>
    public MyList<T> GetRange(int index, int count)
    {
        MyList<T> oldList = new MyList<T>();
        for (int i = index; i < this.size; i++)
        {
            if (count <= 0)
            {
                break;
            }
            oldList.Add(this.buffer[i]);
            count--;
        }
        return oldList;
    }
}
