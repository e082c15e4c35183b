using UnityEngine;
using g_ = GameState;


public partial class Play {
	/// <summary>
	/// Sets the player texture.
	/// </summary>
	/// <param name="n">N.</param>
	/// <param name="i">The index.</param>
	/// <param name="texture">Texture.</param>
	private void SetPlayerTexture(int n, int i, ref Texture texture) {
		int nTexture = m_player_[n, i].param.nTexture;
		m_meshPlayer2_[n, i].renderer.material.mainTexture = texture;
		// The texture is an 8 by 8 atlas: nTexture picks the column and the team's nSkinUv modulo
		// 8 picks the row, so nTexture must stay in 0 to 7.
		m_meshPlayer2_[n, i].renderer.material.mainTextureScale = new Vector2(1 / 8.0f, 1 / 8.0f);
		m_meshPlayer2_[n, i].renderer.material.mainTextureOffset = new Vector2(
			(1 / 8.0f) * nTexture, (1 / 8.0f) * (g_.team_[g_.nTeam_[n]].nSkinUv % 8));

		// The face mesh reuses the same atlas cell, and is only textured when the player's nMesh
		// is non-zero.
		if (g_.player_[g_.nTeam_[n], i].nMesh != 0) {
			m_meshFace_[n, i].renderer.material.mainTexture = texture;
			m_meshFace_[n, i].renderer.material.mainTextureScale = new Vector2(1 / 8.0f, 1 / 8.0f);
			m_meshFace_[n, i].renderer.material.mainTextureOffset = new Vector2(
				(1 / 8.0f) * nTexture, (1 / 8.0f) * (g_.team_[g_.nTeam_[n]].nSkinUv % 8));
		}
	}

	/// <summary>
	/// Lates the update player.
	/// </summary>
	private void LateUpdate_player() {
	}

	/// <summary>
	/// Turns each player's head, upper body and pelvis by the offsets DrawPlayer worked out, and
	/// puts the face on the head. It runs after all Updates, once the animation has posed the
	/// bones.
	/// </summary>
	private void LateUpdate_draw() {
		for (int n = 0; n < 2; n++) {
			for (int i = 0; i < m_nPlayerCount2_[n]; i++) {
				DrawPlayer2(ref m_player_[n, i], n, i);
			}
		}
	}
}
