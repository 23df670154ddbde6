/*
 * Abstract disposable base that gives each instance a new Guid when it is constructed; subclasses
 * supply Dispose.
 */
using System;

/// <summary> 
/// CRIWAREなライブラリ内のいろんなものを継承させる
/// </summary>
public abstract class CriDisposable : IDisposable
{

    public Guid guid;

#region IDisposable member

    public abstract void Dispose();

#endregion

    public CriDisposable()
    {
        guid = System.Guid.NewGuid();
    }

}
