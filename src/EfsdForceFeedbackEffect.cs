/*
 * Holds four unmanaged buffers that carry effect parameters as raw pointers. Initialize allocates
 * them, and it must run before any other member is used; Uninitialize releases them. Each Create
 * method copies a managed struct into its own fixed buffer and returns that buffer's address. The
 * Envelope and Conditional pointers can then be passed to EffectInfoCreate. EffectHandle reads or
 * writes a single pointer value kept in the fourth buffer.
 */
using System;
using System.Runtime.InteropServices;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

namespace RalteDor
{
    /// <summary>
    /// Holds one native buffer each for the envelope, condition and effect structs plus one for
    /// the effect handle; the Create methods overwrite these buffers in place.
    /// </summary>
    public class EfsdForceFeedbackEffect
    {
        private IntPtr m_IntPtrEnvelope;
        private IntPtr m_IntPtrConditional;
        private IntPtr m_IntPtrEffectInfo;
        private IntPtr m_IntPtrEffectHandle;

        /// <summary>
        /// The sizes come from Marshal.SizeOf, the marshalled layout, so each buffer fits exactly
        /// what StructureToPtr later writes for that struct. If allocation fails, AllocHGlobal
        /// throws OutOfMemoryException and this method does not return.
        /// </summary>
        public bool Initialize()
        {
            int Size = 0;

            Size = Marshal.SizeOf(typeof(FFB_CONDITIONAL));
            m_IntPtrConditional = Marshal.AllocHGlobal(Size);
            Size = Marshal.SizeOf(typeof(FFB_ENVELOPE));
            m_IntPtrEnvelope = Marshal.AllocHGlobal(Size);
            Size = Marshal.SizeOf(typeof(FFB_EFFECT));
            m_IntPtrEffectInfo = Marshal.AllocHGlobal(Size);
            // Sized for a handle as the library gives it out.
            m_IntPtrEffectHandle = Marshal.AllocHGlobal(IntPtr.Size);
            return true;
        }

        /// <summary>
        /// The fields keep their old addresses after the buffers are freed. No Create method or
        /// EffectHandle access may follow until Initialize runs again.
        /// </summary>
        public void Uninitialize()
        {
            Marshal.FreeHGlobal(m_IntPtrConditional);
            Marshal.FreeHGlobal(m_IntPtrEnvelope);
            Marshal.FreeHGlobal(m_IntPtrEffectInfo);
            Marshal.FreeHGlobal(m_IntPtrEffectHandle);
        }

        /// <summary>
        /// The struct stores pointers, not copies. Whatever memory pEnvelope and
        /// pTypeSpecificParams point to, such as Envelope or Conditional, must stay allocated and
        /// unchanged while this effect is in use.
        /// </summary>
        public IntPtr EffectInfoCreate(uint dwDuration, uint dwStartDelay, uint dwGain, IntPtr IntPtrEnvelope,
                                       uint dwDirType, int lDirection0, int lDirection1,
                                       IntPtr pTypeSpecificParams, uint TypeSpecificParamsSize)
        {
            FFB_EFFECT EffectObj = new FFB_EFFECT();
            EffectObj.dwDuration = dwDuration;
            EffectObj.dwStartDelay = dwStartDelay;
            EffectObj.dwGain = dwGain;
            EffectObj.pEnvelope = IntPtrEnvelope;
            EffectObj.dwDirType = dwDirType;
            EffectObj.lDirection0 = lDirection0;
            EffectObj.lDirection1 = lDirection1;
            EffectObj.pTypeSpecificParams = pTypeSpecificParams;
            EffectObj.TypeSpecificParamsSize = TypeSpecificParamsSize;
            Marshal.StructureToPtr(EffectObj, EffectInfo, true);
            return m_IntPtrEffectInfo;
        }

        /// <summary>
        /// Every call reuses one buffer. After ConditionalCreate(0, ...) and then
        /// ConditionalCreate(100, ...), both returned pointers are equal and the memory holds
        /// lOffset 100, so an effect built from the first call now sees the second call's values.
        /// </summary>
        public IntPtr ConditionalCreate(int lOffset, int lPositiveCoefficient, int lNegativeCoefficient,
                                        uint dwPositiveSaturation, uint dwNegativeSaturation, int lDeadBand)
        {
            FFB_CONDITIONAL ConditionalObj = new FFB_CONDITIONAL();
            ConditionalObj.lOffset = lOffset;
            ConditionalObj.lPositiveCoefficient = lPositiveCoefficient;
            ConditionalObj.lNegativeCoefficient = lNegativeCoefficient;
            ConditionalObj.dwPositiveSaturation = dwPositiveSaturation;
            ConditionalObj.dwNegativeSaturation = dwNegativeSaturation;
            ConditionalObj.lDeadBand = lDeadBand;
            Marshal.StructureToPtr(ConditionalObj, m_IntPtrConditional, true);
            return m_IntPtrConditional;
        }

        /// <summary>
        /// Like ConditionalCreate, this returns the same address on every call; only the bytes
        /// behind it change.
        /// </summary>
        public IntPtr EnvelopeCreate(uint dwAttackLevel, uint dwAttackTime,
                                     uint dwFadeLevel, uint dwFadeTime)
        {
            FFB_ENVELOPE EnvelopeObj = new FFB_ENVELOPE();
            EnvelopeObj.dwAttackLevel = dwAttackLevel;
            EnvelopeObj.dwAttackTime = dwAttackTime;
            EnvelopeObj.dwFadeLevel = dwFadeLevel;
            EnvelopeObj.dwFadeTime = dwFadeTime;
            Marshal.StructureToPtr(EnvelopeObj, m_IntPtrEnvelope, true);
            return m_IntPtrEnvelope;
        }

        public IntPtr Envelope
        {
            get
            {
                return m_IntPtrEnvelope;
            }
        }

        public IntPtr Conditional
        {
            get
            {
                return m_IntPtrConditional;
            }
        }

        public IntPtr EffectInfo
        {
            get
            {
                return m_IntPtrEffectInfo;
            }
        }

        public IntPtr EffectHandle
        {
            // Initialize does not clear this buffer, so the getter returns a meaningful handle
            // only after the setter has stored one.
            get { return Marshal.ReadIntPtr(m_IntPtrEffectHandle); }
            set { Marshal.WriteIntPtr(m_IntPtrEffectHandle, value); }
        }
    }
}
