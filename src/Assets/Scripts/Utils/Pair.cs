/*
 * A key and value pair, marked serializable.
 */
using System;

[Serializable]
public class Pair<K, V>
{
    public K key;
    public V value;
}
