/*
 * Converts raw radar byte buffers to and from marshalled structs by copying through a temporary
 * CoTaskMem block. Reading uses Marshal.PtrToStructure and writing uses StructureToPtr. Each
 * reader rejects null input, and most also demand an exact byte length from the constants,
 * throwing ArgumentNullException or ArgumentOutOfRangeException before any copy. Tracked targets
 * can be read singly or as a packed array of 64-byte records, and written back in the same
 * packing. The class has no state and cannot be instantiated.
 */
using System;
using System.Runtime.InteropServices;
using Torrimex.Toolkit.ExceptionManagement;

namespace Torrimex.Navsuite.RadarServer
{
    #region Radar Diagnostics

    // ************************************************************
    // * All the radar struct defined for radar communication.    *
    // ************************************************************
    public class StructConvertor
    {
        /// <summary>
        /// Wire lengths in bytes. Readers compare incoming buffers against these, and the writers
        /// for tracked targets and radar setup use them as copy lengths.
        /// </summary>
        public const int RADAR_DIAGNOSTICS_STRUCT_SIZE = 562;
        // same as radar props but w/o constant bytes
        public const int RADAR_PROPERTIES_STRUCT_SIZE = 127;
        // same as radar configuration
        public const int RADAR_CONFIGURATION_STRUCT_SIZE = 64;
        // same as target struct
        public const int TRACKED_TARGET_STRUCT_SIZE = 64;
        // same as radar setup
        public const int RADAR_SETUP_STRUCT_SIZE = 97;

        /// <summary>
        /// Readers require exactly these lengths, except RADAR_ALARM_SETUP, which is only an upper
        /// bound.
        /// </summary>
        public const int TARGET_DISLAY_SETTINGS = 8;
        public const int TARGET_ALARM_SETTINGS = 8;
        public const int SCANER_SETTINGS = 16;
        public const int RADAR_ALARM_SETUP = 9;

        /// <summary>
        /// Checks only that data is non-empty, with no length check. At most the marshalled struct
        /// size is copied, so a longer buffer is cut to its first size bytes.
        /// </summary>
        public static RadarDiagnostics BytesToRadarDiagnostics(byte[] data)
        {
            if ((data == null) || (data.Length == 0))
                throw new ArgumentNullException("RadarStructConvertor", "RadarDiagnostics data is empty.");

            // The block is sized from the marshalled layout of RadarDiagnostics, not from any
            // constant.
            int size = Marshal.SizeOf(typeof(RadarDiagnostics));
            IntPtr intptr = Marshal.AllocCoTaskMem(size);
            Marshal.Copy(data, 0, intptr, Math.Min(data.Length, size));
            RadarDiagnostics diag = (RadarDiagnostics)Marshal.PtrToStructure(intptr, typeof(RadarDiagnostics));
            // PtrToStructure has already built the managed value, so the block can be freed right
            // away.
            Marshal.FreeCoTaskMem(intptr);
            return diag;
        }

        /// <summary>
        /// Accepts from 1 to 9 bytes; both null and empty input raise ArgumentNullException.
        /// </summary>
        public static RadarAlarmSetup BytesToRadarAlarmSetup(byte[] data)
        {
            if ((data == null) || (data.Length == 0))
                throw new ArgumentNullException("RadarStructConvertor", "RadarAlarmsetup data is empty.");

            if (data.Length > RADAR_ALARM_SETUP)
                throw new ArgumentOutOfRangeException("RadarStructConvertor: BytesToRadarAlarmSetup, data length =" + data.Length);

            int size = Marshal.SizeOf(typeof(RadarAlarmSetup));
            IntPtr intptr = Marshal.AllocCoTaskMem(size);
            // Grows short input with zero bytes up to the marshalled size, or cuts it if that size
            // is smaller, so the copy below fills exactly size bytes. Only the local reference is
            // replaced, so the caller's array is left unchanged.
            Array.Resize(ref data, size);
            Marshal.Copy(data, 0, intptr, data.Length);
            RadarAlarmSetup radarAlarmSetup = (RadarAlarmSetup)Marshal.PtrToStructure(intptr, typeof(RadarAlarmSetup));
            Marshal.FreeCoTaskMem(intptr);
            return radarAlarmSetup;
        }
        
        /// <summary>
        /// Needs exactly 127 bytes. An empty array passes the null check and then fails the length
        /// check with ArgumentOutOfRangeException.
        /// </summary>
        public static RadarProperties BytesToRadarProperties(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("RadarStructConvertor", "RadarProperties data is empty.");
            if (data.Length != RADAR_PROPERTIES_STRUCT_SIZE)
                throw new ArgumentOutOfRangeException("RadarStructConvertor", "RadarProperties data has wrong length.");

            // The block is sized by Marshal.SizeOf, while the copy writes data.Length bytes into
            // it.
            IntPtr intptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(RadarProperties)));
            Marshal.Copy(data, 0, intptr, data.Length);
            RadarProperties props = (RadarProperties)Marshal.PtrToStructure(intptr, typeof(RadarProperties));
            Marshal.FreeCoTaskMem(intptr);
            return props;
        }

        /// <summary>
        /// Same pattern as BytesToRadarProperties, but with an exact length of 64 bytes.
        /// </summary>
        public static RadarConfiguration BytesToRadarConfiguration(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("RadarStructConvertor", "RadarConfiguration data is empty.");
            if (data.Length != RADAR_CONFIGURATION_STRUCT_SIZE)
                throw new ArgumentOutOfRangeException("RadarStructConvertor", "RadarConfiguration data has wrong length.");

            IntPtr intptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(RadarConfiguration)));
            Marshal.Copy(data, 0, intptr, data.Length);
            RadarConfiguration conf = (RadarConfiguration)Marshal.PtrToStructure(intptr, typeof(RadarConfiguration));
            Marshal.FreeCoTaskMem(intptr);
            return conf;
        }

        /// <summary>
        /// Same pattern, with an exact length of 16 bytes.
        /// </summary>
        public static ScannerSettings BytesToScannerSettings(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("RadarStructConvertor", "ScannerSettings data is empty.");
            if (data.Length != SCANER_SETTINGS)
                throw new ArgumentOutOfRangeException("RadarStructConvertor", "ScannerSettings data has wrong length.");

            IntPtr intptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ScannerSettings)));
            Marshal.Copy(data, 0, intptr, data.Length);
            ScannerSettings conf = (ScannerSettings)Marshal.PtrToStructure(intptr, typeof(ScannerSettings));
            Marshal.FreeCoTaskMem(intptr);
            return conf;
        }


        /// <summary>
        /// Same pattern, with an exact length of 8 bytes.
        /// </summary>
        public static TargetDisplaySettings BytesToTargetDisplaySettings(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("RadarStructConvertor", "TargetDisplaySettings data is empty.");
            if (data.Length != TARGET_DISLAY_SETTINGS)
                throw new ArgumentOutOfRangeException("RadarStructConvertor", "TargetDisplaySettings data has wrong length.");

            IntPtr intptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(TargetDisplaySettings)));
            Marshal.Copy(data, 0, intptr, data.Length);
            TargetDisplaySettings conf = (TargetDisplaySettings)Marshal.PtrToStructure(intptr, typeof(TargetDisplaySettings));
            Marshal.FreeCoTaskMem(intptr);
            return conf;
        }

        /// <summary>
        /// Same pattern, with an exact length of 8 bytes.
        /// </summary>
        public static TargetAlarmSettings BytesToTargetAlarmSettings(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("RadarStructConvertor", "TargetAlarmSettings data is empty.");
            if (data.Length != TARGET_ALARM_SETTINGS)
                throw new ArgumentOutOfRangeException("RadarStructConvertor", "TargetAlarmSettings data has wrong length.");

            IntPtr intptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(TargetAlarmSettings)));
            Marshal.Copy(data, 0, intptr, data.Length);
            TargetAlarmSettings conf = (TargetAlarmSettings)Marshal.PtrToStructure(intptr, typeof(TargetAlarmSettings));
            Marshal.FreeCoTaskMem(intptr);
            return conf;
        }

        /// <summary>
        /// Packs each target as a 64-byte record at offset i * 64. For example, 3 targets give a
        /// 192-byte array with the second target at offset 64. An empty array gives an empty
        /// result.
        /// </summary>
        public static byte[] TrackedTargetsToBytes(TrackedTarget[] data)
        {
            // One block is reused for every target; each StructureToPtr call overwrites it before
            // its bytes are copied out.
            IntPtr ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(TrackedTarget)));
            byte[] bytes = new byte[data.Length * TRACKED_TARGET_STRUCT_SIZE];
            for (int i = 0; i < data.Length; i++)
            {
                Marshal.StructureToPtr(data[i], ptr, false);
                Marshal.Copy(ptr, bytes, i * TRACKED_TARGET_STRUCT_SIZE, TRACKED_TARGET_STRUCT_SIZE);
            }
            Marshal.FreeCoTaskMem(ptr);
            return bytes;
        }

        /// <summary>
        /// Needs exactly one 64-byte record.
        /// </summary>
        public static TrackedTarget BytesToTrackedTarget(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("RadarStructConvertor", "TrackedTarget data is empty.");
            if (data.Length != TRACKED_TARGET_STRUCT_SIZE)
                throw new ArgumentOutOfRangeException("RadarStructConvertor", "TrackedTarget data has wrong length.");
            
            IntPtr intptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(TrackedTarget)));
            Marshal.Copy(data, 0, intptr, data.Length);
            TrackedTarget target = (TrackedTarget)Marshal.PtrToStructure(intptr, typeof(TrackedTarget));
            Marshal.FreeCoTaskMem(intptr);
            return target;
        }

        /// <summary>
        /// Splits the buffer into 64-byte records. For example, 192 bytes give 3 targets and 0
        /// bytes give an empty array, while 100 bytes are rejected because 100 % 64 is not 0.
        /// </summary>
        public static TrackedTarget[] BytesToTrackedTargets(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("RadarStructConvertor", "TrackedTarget data is empty.");
            int len = data.Length;
            if ((len % TRACKED_TARGET_STRUCT_SIZE) != 0)
                throw new ArgumentOutOfRangeException("RadarStructConvertor", "TrackedTarget data has wrong length.");

            TrackedTarget[] targets = new TrackedTarget[len / TRACKED_TARGET_STRUCT_SIZE];
            // Reused for every record, because BytesToTrackedTarget copies its contents into
            // unmanaged memory before returning.
            byte[] record = new byte[TRACKED_TARGET_STRUCT_SIZE];
            for (int i = 0; i < targets.Length; i++)
            {
                Buffer.BlockCopy(data, i * TRACKED_TARGET_STRUCT_SIZE, record, 0, TRACKED_TARGET_STRUCT_SIZE);
                targets[i] = BytesToTrackedTarget(record);
            }
            return targets;
        }

               
        /// <summary>
        /// Null and empty input raise ArgumentNullException; any other length except 97 raises
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static RadarSetup BytesToRadarSetup(byte[] data)
        {
            if ((data == null) || (data.Length == 0))
                throw new ArgumentNullException("RadarStructConvertor", "RadarSetup data is empty.");

            if (data.Length != RADAR_SETUP_STRUCT_SIZE)
                throw new ArgumentOutOfRangeException("RadarStructConvertor: RadarSetup data length =" + data.Length);

            IntPtr intptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(RadarSetup)));
            Marshal.Copy(data, 0, intptr, data.Length);
            RadarSetup radarSetup = (RadarSetup)Marshal.PtrToStructure(intptr, typeof(RadarSetup));
            Marshal.FreeCoTaskMem(intptr);
            return radarSetup;
        }

        /// <summary>
        /// Always returns exactly 97 bytes, taken from the start of the marshalled block.
        /// </summary>
        public static byte[] RadarSetupToBytes(RadarSetup data)
        {
            IntPtr ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(data));
            Marshal.StructureToPtr(data, ptr, true);
            byte[] bytes = new byte[RADAR_SETUP_STRUCT_SIZE];
            Marshal.Copy(ptr, bytes, 0, RADAR_SETUP_STRUCT_SIZE);
            // Frees any unmanaged memory that StructureToPtr allocated for the struct's fields,
            // before the block itself is freed.
            Marshal.DestroyStructure(ptr, typeof(RadarSetup));
            Marshal.FreeCoTaskMem(ptr);
            return bytes;
        }

        /// <summary>
        /// Private, since every member is static.
        /// </summary>
        private StructConvertor()
        {
        }
    }
    #endregion
}
