/*
 * Gathers the asset bundle names a scene needs: names picked in the inspector plus names returned
 * at run time by stored method calls.
 */
using UnityEngine;
using DRAVATRO.Attribute;
using System.Reflection;
using System.Collections.Generic;
using System;

namespace DRAVATRO.Assetbundles
{
	public class AssetbundleForScene : ScriptableObject
	{
		[AssetbundleSelector]
		public List<string> m_AssetbundleNames = new List<string>();

		public List<DynamicCall> m_DynamicCalls = new List<DynamicCall>();
		[Serializable]
		public class DynamicCall
		{
			public string m_TypeName;
			public string m_Method;

			public DynamicCall(Type type, MethodInfo method)
			{
				m_TypeName = type.AssemblyQualifiedName;
				m_Method = method.Name;
			}

			public List<string> GetAssetbundleNames()
			{
				// The type is resolved by its assembly-qualified name, so it may live in any
				// loaded assembly.
				Type type = Type.GetType(m_TypeName);
				MethodInfo mInfo = type.GetMethod(m_Method);

				// get_Instance is invoked with a null target, so it must be a static getter on the
				// direct base type; its result is the target of the stored method, called with no
				// arguments.
				var instance = type.BaseType.GetMethod("get_Instance").Invoke(null, null);
				return mInfo.Invoke(instance, null) as List<string>;
			}
		}

		/// <summary>
		/// Dynamic-call results come first, in list order, then the serialized names; duplicates
		/// are kept.
		/// </summary>
		public List<string> GetAllAssetbundleNames()
		{
			List<string> returnedBundles = new List<string>();
			foreach (DynamicCall call in m_DynamicCalls)
			{
				returnedBundles.AddRange(call.GetAssetbundleNames());
			}

			returnedBundles.AddRange(m_AssetbundleNames);
			return returnedBundles;
		}
	}
}
