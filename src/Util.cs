/*
 * Extension helpers that change one axis of a transform's position or scale, or a colour's alpha,
 * while leaving the other components as they were.
 */
using UnityEngine;

public static class Util {
	/// <summary>
	/// localPosition returns a copy of the struct, so the copy is edited and then written back.
	/// Setting one field through the property directly does not compile.
	/// </summary>
	public static void SetLocalPositionX(this Transform transform, float x){
		Vector3 v3 = transform.localPosition;
		v3.x = x;
		transform.localPosition = v3;
	}
	
	public static void SetLocalPositionY(this Transform transform, float y){
		Vector3 v3 = transform.localPosition;
		v3.y = y;
		transform.localPosition = v3;
	}
	
	public static void SetLocalPositionZ(this Transform transform, float z){
		Vector3 v3 = transform.localPosition;
		v3.z = z;
		transform.localPosition = v3;
	}
	
	public static void SetPositionZ(this Transform transform, float z){
		Vector3 v3 = transform.position;
		v3.z = z;
		transform.position = v3;
	}
	
	public static void SetLocalScaleX(this Transform transform, float x){
		Vector3 v3 = transform.localScale;
		v3.x = x;
		transform.localScale = v3;
	}
	
	public static void SetLocalScaleY(this Transform transform, float y){
		Vector3 v3 = transform.localScale;
		v3.y = y;
		transform.localScale = v3;
	}
	
	public static void SetLocalScaleZ(this Transform transform, float z){
		Vector3 v3 = transform.localScale;
		v3.z = z;
		transform.localScale = v3;
	}
	
	/// <summary>
	/// Color is a struct, so it is taken by reference and the caller's colour gets the alpha.
	/// </summary>
	public static void SetAlpha(ref this Color color, float a){
		// Because the receiver is taken by ref, this must be called on a variable or field, not on
		// a property such as a material's colour.
		color.a = a;
	}
}
