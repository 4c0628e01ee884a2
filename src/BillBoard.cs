/*
 * In LateUpdate, after other Update calls, copies the bound transform's position onto this object
 * and leaves its rotation alone; nothing moves until BindTrans is set.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour 
{
	Transform m_BindTrans;
	public Transform BindTrans
	{
		set{m_BindTrans = value;}
		get{return m_BindTrans;}
	}
	Transform m_Transform;
	void Start () 
	{
		m_Transform = transform;	
	}

	void LateUpdate ()
	{
		if (null != m_Transform && null != BindTrans)
		{
			m_Transform.position = m_BindTrans.position;
		}
	}
}
