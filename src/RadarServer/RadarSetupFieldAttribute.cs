/*
 * Attribute that carries a single radar setup field name. It may be applied several times to one
 * method and is not inherited.
 */
using System;


namespace Torrimex.Navsuite.RadarServer
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple=true, Inherited=false), Serializable]
	public class RadarSetupFieldAttribute : Attribute
	{
	    string _FieldName;

        public string FieldName
	    {
	        get { return _FieldName; }
	    }


        public RadarSetupFieldAttribute(string fieldName)
	    {
            _FieldName = fieldName;
	    }
	}
}
