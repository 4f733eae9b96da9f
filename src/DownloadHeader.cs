/*
 * Holds a name, numeric id and DownloadType for a download; all three constructors pass their
 * values to Init.
 */
using System;
using UnityEngine;

public enum DownloadType { None, Unknown, ContentPack, DataPack, LangPack }

public class DownloadHeader  
{

    public int Id;
    public String name;
    public DownloadType type = DownloadType.None;

    public DownloadHeader(String name, int Id, DownloadType type)
    {
        Init(name, Id, type);
    }
    public DownloadHeader(String name, DownloadType type)
    {
        Init(name, -1, type);
    }
    /// <summary>
    /// With only a name, the id becomes -1 and the type Unknown, not the field default None.
    /// </summary>
    public DownloadHeader(String name)  
    {
        Init(name, -1, DownloadType.Unknown);
    }

    void Init(String name, int Id, DownloadType type)  
    {
        this.Id = Id;
        this.name = name;
        this.type = type;    
    }

}
