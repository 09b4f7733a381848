/// <summary>
/// Compares ids by the open flag of their entries in the shared sociaty effect dictionary, so
/// sorting places open entries before closed ones.
/// </summary>
public class SociatyTechCompare : System.Collections.Generic.IComparer<string> {
	public int Compare(string sidx, string sidy) {
		if (sidx == sidy)
			return 0;
		if (!SociatySystemModel.s_instance.m_sociatyEffecDataDic.ContainsKey (sidx))
			return 0;
		if (!SociatySystemModel.s_instance.m_sociatyEffecDataDic.ContainsKey (sidy))
			return 0;
		// An open x before a closed y gives -1; two open, two closed or unknown ids tie at 0.
		if (SociatySystemModel.s_instance.m_sociatyEffecDataDic [sidx].isOpen)
			return SociatySystemModel.s_instance.m_sociatyEffecDataDic [sidy].isOpen ? 0 : -1;
		if (SociatySystemModel.s_instance.m_sociatyEffecDataDic [sidy].isOpen)
			return 1;
		return 0;
	}
}
