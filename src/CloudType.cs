/*
 * The weather effect a cloud shows while it runs an action (ActionXml.cloudEffect). CloudEffect
 * plays it and FeedbackManager passes it on to the audio.
 */

public enum CloudType {
	Normal,
	Rain,
	Lightning,
	Snow,
	Wind
}
