/*
 * Shape of an access-token reply. JsonProperty maps the snake_case keys, and Scope relies on
 * Newtonsoft's case-insensitive default name matching.
 */
using System;
using Newtonsoft.Json;

namespace Peldenor.Framework.Api
{
	public class AccessTokenResponse{
		[JsonProperty("access_token")]
		public string AccessToken{ get; set; }
		[JsonProperty("expires_in")]
		public Int64 ExpiresIn{ get; set; } 
		[JsonProperty("token_type")]
		public string TokenType{ get; set; }
		public string Scope{ get; set; }
		[JsonProperty("refresh_token")]
		public string RefreshToken{ get; set; }
	}
}
