/*
 * Serializable pairing of a string key with a DateTime value.
 */
using System;

[Serializable]
public class UTimeKeyPair
{
    public string key;
    public DateTime value;
}
