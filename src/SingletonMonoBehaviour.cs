/*
 * A generic base whose static Instance finds the first loaded T with FindObjectOfType and caches
 * it; if none exists it logs an error and returns null, and the next call searches again.
 */
using UnityEngine;

/// <summary>
/// シングルトン基底クラス
/// </summary>
/// <typeparam name="T">SingletonMonoBehaviourを継承したクラス</typeparam>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    private static T instance;
 
    /// <summary>
    /// インスタンスを返すプロパティ
    /// </summary>
    public static T Instance
    {
        get
        {
            if( instance == null ){
                instance = (T)FindObjectOfType( typeof( T ) );
                if( instance == null ){
                    Debug.LogError( typeof( T ) + "is nothing" );
                }
            }
            return instance;
        }
    }
}
