/*
 * Serializable record carrying one integer application identifier field.
 */
using System;

[Serializable]
public class AppData
{
    public int AppId;
}
