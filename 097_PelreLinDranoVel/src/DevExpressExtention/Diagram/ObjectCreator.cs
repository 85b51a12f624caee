/*
 * Keeps a per-instance table from types to factory info, which a subclass fills in RegisterObjects
 * on first access. Create and GetItemType look up a type and, if it is not registered, walk up its
 * base types until they find an entry or return null.
 */
using System;
using System.Collections.Generic;
namespace PelreLin.DranoVel.DevExpressExtention.Diagram {
	public abstract class ObjectCreator<T>
		where T : class {
		static object olock = new object();
		Dictionary<Type, DiagramClassInfo<T>> objects;
		protected abstract void RegisterObjects();
		protected Dictionary<Type, DiagramClassInfo<T>> Storage {
			get {
				lock(olock) {
					if(objects == null) {
						objects = new Dictionary<Type, DiagramClassInfo<T>>();
						// objects is assigned before this call, so RegisterObject re-enters the
						// lock and skips initialization instead of recursing.
						RegisterObjects();
					}
				}
				return objects;
			}
		}
		protected void RegisterObject(Type baseType, DiagramClassInfo<T> classInfo) {
			Storage[baseType] = classInfo;
		}
		public virtual T Create(Type baseType, object arg) {
			// A type without an entry uses its nearest registered ancestor's factory.
			do {
				if(Storage.ContainsKey(baseType))
					return Storage[baseType].CreateMethod(arg);
				baseType = baseType.BaseType;
			} while(baseType != null);
			return null;
		}
		public Type GetItemType(Type baseType) {
			DiagramClassInfo<T> classInfo;
			// Same ancestor walk as Create, returning the matched entry's ItemType.
			while(!Storage.TryGetValue(baseType, out classInfo)) {
				baseType = baseType.BaseType;
				if(baseType == null) return null;
			}
			return classInfo.ItemType;
		}
	}
	public class DiagramClassInfo<T> where T : class {
		public Type ItemType { get; set; }
		public CreateObjectMethod<T> CreateMethod { get; set; }
	}
}
