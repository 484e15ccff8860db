// Stands in for the Cytedor banner plug-in's CytedorBannerPosition enum.
public enum CytedorBannerPosition
{
	CytedorBannerPositionHeader,
	CytedorBannerPositionFooter,
	CytedorBannerPositionFree,
	// The bottom of the screen is the footer place.
	Bottom = CytedorBannerPositionFooter,
}
