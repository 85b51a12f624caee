/*
 * Wraps a parsed EDS Parameter for display, giving its index and subindex as hexadecimal text and
 * its name, type name and access type as read-only strings. Each instance gets a fresh random Gid
 * and keeps the group Guid passed in. Every display property reads the wrapped parameter at call
 * time, so later changes to that object show through.
 */
namespace PelreLin.Plc.WJ.Motion.Axis.UI.DialogViewModel
{
   using System;
   using SolsaVel.Common.Utility;
   using PelreLin.Plc.WJ.Motion.Axis.Model.EdsParser;

   /// <summary>
   /// Viewmodel of "EdsParameter"
   /// </summary>
   internal class VM_EdsParameter : PropertyObservable
   {
      /// <summary>
      /// Set only by the constructor, and every getter dereferences it without a check, so it must
      /// not be null.
      /// </summary>
      private Parameter mparam = null;
      /// <summary>
      /// GUID
      /// </summary>
      public Object Gid { get; private set; } = string.Empty;

      /// <summary>
      /// ParentID
      /// </summary>
      public int ParentID { get; set; } = -1;

      /// <summary>
      /// Default constructor
      /// </summary>
      /// <param name="param">param</param>
      /// <param name="parentGId">parentGId</param> 
      internal VM_EdsParameter(Parameter param, Guid parentGId)
      {
         this.mparam = param;
         this.ParentGId = parentGId;

         // A new Guid per instance, so two wrappers of the same parameter still get distinct Gid
         // values; the string.Empty initializer only holds until this line.
         this.Gid = Guid.NewGuid();
      }

      /// <summary>
      /// EDS ID
      /// </summary>
      public Guid ParentGId
      {
         get;
         private set;
      }

      /// <summary>
      /// Parameter ID
      /// </summary>
      public int ID { get; set; }

      /// <summary>
      /// Index
      /// </summary>
      public string Index
      {
         get
         {
            // Format X2 pads to at least two uppercase hex digits and does not truncate longer
            // values, e.g. index 24672 gives 6060 and index 5 gives 05.
            return this.mparam.Index.ToString("X2");
         }
      }

      /// <summary>
      /// SubIndex
      /// </summary>
      public string SubIndex
      {
         get
         {
            // The value 65535 yields an empty string, so such entries show a blank subindex; any
            // other value, e.g. 1, gives 01.
            if (this.mparam.SubIndex.Equals((ushort)65535))
            {
               return string.Empty;
            }
            else
            {
               return this.mparam.SubIndex.ToString("X2");
            }
         }
      }
      /// <summary>
      /// ParameterName
      /// </summary>
      public string ParameterName
      {
         get
         {
            return this.mparam.ParameterName;
         }
      }
      /// <summary>
      /// ParameterType
      /// </summary>
      public string ParameterType
      {
         get
         {
            // A missing type object and a null or empty type name both collapse to an empty
            // string, so bindings never receive null here.
            if (this.mparam.EdsType == null ||
               string.IsNullOrEmpty(this.mparam.EdsType.TypeName))
            {
               return string.Empty;
            }
            else
            {
               return this.mparam.EdsType.TypeName;
            }
         }
      }
      /// <summary>
      /// AccessType
      /// </summary>
      public string AccessType
      {
         get
         {
            return this.mparam.AccessType;
         }
      }

      /// <summary>
      /// Param
      /// </summary>
      public Parameter Param
      {
         get
         {
            return this.mparam;
         }
      }
   }
}
