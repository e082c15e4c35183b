/*
 * Pins this object under its parent at height 0.02, keeping its starting rotation; when the parent
 * is at y -2 or lower it moves onto the parent instead.
 */
using UnityEngine;

public class Shade : MonoBehaviour
{
    private GameObject m_parent;
    private Quaternion m_qRotation;

	private void Start( )
	{
        m_parent = transform.parent.gameObject;
        m_qRotation = transform.rotation;
	}
	
	private void Update( )
	{
        if( m_parent.transform.position.y > -2.0f ){
            transform.position = new Vector3( m_parent.transform.position.x, 0.02f, m_parent.transform.position.z );
        } else {
            transform.position = m_parent.transform.position;
        }
        transform.rotation = m_qRotation;
	}
}
